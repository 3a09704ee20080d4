/*
 * Mouse buttons numbered so that casting to KeyCode gives Unity's matching mouse key codes.
 */
namespace PelraRen.Input
{
    public enum MouseCode
    {
        None    = 0,
        Left    = 323,
        Right   = 324,
        Midlle  = 325,
        Fourth  = 326,
        Fifth   = 327,
        Sixth   = 328,
        Seventh = 329
    }
}
