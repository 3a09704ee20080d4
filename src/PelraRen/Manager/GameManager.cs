using UnityEngine;
using PelraRen.Input;

namespace PelraRen.Manager {
  public partial class GameManager : MonoBehaviour, IInitialize {
    public static GameManager instance = null;
    [SerializeField]
    protected AButton quit;
    [SerializeField]
    protected AButton restart;

    /// <summary>
    /// Keeps one instance across scenes. A later duplicate destroys its own object and stops there.
    /// </summary>
    protected virtual void Awake() {
      if (instance == null) {
        instance = this;
      }
      else {
        DestroyImmediate(gameObject);
        return;
      }
      DontDestroyOnLoad(this);
      Initialize();
    }

    protected virtual void Update() {
      if (quit.GetDown()) {
        Quit();
      }

      // Restart re-runs Initialize in place instead of reloading anything.
      if (restart.GetDown()) {
        Initialize();
      }
    }

    private static void Quit() {
      Application.Quit();
    }

    /// <summary>
    /// Initialises the scene's other IInitialize components again, in place; GameManagers are skipped.
    /// </summary>
    public void Initialize() {
      foreach (var behaviour in FindObjectsOfType<MonoBehaviour>()) {
        if (!(behaviour is GameManager) && behaviour is IInitialize initializable) {
          initializable.Initialize();
        }
      }
    }
  }
}
