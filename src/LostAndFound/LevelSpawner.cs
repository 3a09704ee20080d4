/*
 * Builds and runs one round. It shuffles a set of spawn depths, picks the target's prefab and one
 * head, body and legs mesh for it, and shows that look on a preview figure. It then fills the
 * street with ten walkers before play starts. During play it counts the round timer down, ending
 * in game over if time runs out before a shot, and shows the time. Every spawnDelay seconds it
 * adds a bystander at the next depth, cycling through the list. Once the run message is visible, a
 * spawn slot may bring in the target instead, but only once. The shoted flag, set by the aiming
 * code, stops the countdown and target spawning.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using PelraRen;
using PelraRen.Template;

namespace LostAndFound
{
    public class LevelSpawner : MonoBehaviour, IInitialize
    {
        public static LevelSpawner instance;

        public Transform characterParent;
        public CharacterController characterPrefab;
        /// <summary>
        /// Read-only view of whether the target has been spawned this round.
        /// </summary>
        public bool TargetSpawned { get { return targetSpawned; } }
        public TextMeshProUGUI targetText;
        public TextMeshProUGUI timerText;

        [Header("Characters")]
        public List<GameObject> characterPrefabs;
        public List<Mesh> heads;
        public List<Mesh> bodys;
        public List<Mesh> legs;

        /// <summary>
        /// Number of distinct depths generated, which must be at least ten for the preload in
        /// Awake.
        /// </summary>
        public int deepsCount = 25;
        /// <summary>
        /// Depth bounds, truncated to integers and scaled by 0.1. The upper bound itself is never
        /// reached.
        /// </summary>
        public Vector2 minMaxDeep = Vector2.zero;
        public float spawnDelay = 1f;
        [Header("Settings")]
        [HideInInspector]
        public List<float> deeps;

        [Header("Target")]
        public float targetProbability = 0.1f;
        /// <summary>
        /// Round length in seconds.
        /// </summary>
        [SerializeField] private float countdown = 30f;

        private float spawnTimer;
        private int spawnIndex;
        /// <summary>
        /// Indices into heads, bodys and legs for the target's look. They stay -1 until Initialize.
        /// </summary>
        private int selectedHead = -1;
        private int selectedBody = -1;
        private int selectedLeg = -1;
        private int targetCharacterIndex = -1;

        [SerializeField]
        private Transform previewPosition; //var per la rotazione della preview
        private float countdownTimer;

        /// <summary>
        /// Part indices other than the target's, in ascending order.
        /// </summary>
        private List<int> otherHead;
        private List<int> otherBody;
        private List<int> otherLegs;
        private bool targetSpawned;
        /// <summary>
        /// Set by the aiming code when the round's shot lands. It halts the countdown and target
        /// spawning.
        /// </summary>
        public bool shoted;

        public void Initialize()
        {
            CreateAndShuffleDeeps();

            // chosing target character
            targetCharacterIndex = Random.Range(0, characterPrefabs.Count);

            // select target and other characters for each mesh
            otherHead = new List<int>();
            // The target prefab index must be chosen first, since it decides which half each mesh
            // is drawn from.
            CreateAndSelectCharacters(otherHead, out selectedHead, heads.Count);

            otherBody = new List<int>();
            CreateAndSelectCharacters(otherBody, out selectedBody, bodys.Count);

            otherLegs = new List<int>();
            CreateAndSelectCharacters(otherLegs, out selectedLeg, legs.Count);

            //Spawn della preview
            SpawnPreview();

            targetSpawned = false;
            shoted = false;
            countdownTimer = countdown;
            spawnTimer = spawnDelay;
            spawnIndex = 0;
        }

        private void CreateAndSelectCharacters(List<int> otherParts, out int targetIndex, int meshCount)
        {
            otherParts.Clear();
            for (int i = 0; i < meshCount; i++)
            {
                otherParts.Add(i);
            }

            if (targetCharacterIndex == 0) // idiot choice
            {
                // The half is truncated. With 10 meshes this branch picks from 0 to 4 and the
                // other from 5 to 9. With 9 meshes the split is 0 to 3 and 4 to 8.
                targetIndex = Random.Range(0, (int)(otherParts.Count * 0.5f));
            }
            else // maximum fascism choice
            {
                targetIndex = Random.Range((int)(otherParts.Count * 0.5f), otherParts.Count);
            }

            // Later entries shift down one place, so a position equals the mesh index only below
            // targetIndex.
            otherParts.RemoveAt(targetIndex);
        }

        private void CreateAndShuffleDeeps()
        {
            deeps = new List<float>();
            deeps.Clear();
            float step = 1f / deepsCount;

            for (int i = 0; i < deepsCount; i++)
            {
                // For example, bounds (10, 60) with 25 depths give a step of 0.04. Depths run from
                // 1.0 at i = 0 up to (10 + 50 × 0.96) × 0.1 = 5.8 at i = 24.
                float deep = ((int)minMaxDeep.x + ((int)minMaxDeep.y - (int)minMaxDeep.x) * step * i) * 0.1f;
                deeps.Add(deep);
            }

            // Each pass draws every entry at random without replacement into a new list, which
            // fully reshuffles it; five passes repeat that.
            for (int i = 0; i < 5; i++)
            {
                List<float> tempDeeps = new List<float>();
                int index = 0;

                while (tempDeeps.Count < deepsCount)
                {
                    index = Random.Range(0, deeps.Count);
                    tempDeeps.Add(deeps[index]);
                    deeps.RemoveAt(index);
                }

                deeps = tempDeeps;
            }
        }

        private void Awake()
        {
            if (instance == null)
                instance = this;
            else
            {
                DestroyImmediate(this);
                // Returning keeps a duplicate from building a second round.
                return;
            }

            Initialize();

            // Preloads ten walkers on the first ten shuffled depths. Update carries on from index
            // 10.
            for (int i = 0; i < 10; i++)
            {
                Spawn(deeps[spawnIndex]);
                spawnIndex++;
            }

            targetText.text = "Wait for target";
        }

        private void Update()
        {
            if (References.instance.menuManager.MenuState == MenuState.GameRun && !shoted)
            {
                countdownTimer -= Time.deltaTime;

                // Activating GameOver leaves the GameRun state, so this fires once.
                if (countdownTimer < 0)
                {
                    targetText.enabled = false;
                    timerText.enabled = false;
                    References.instance.overMessage.text = "Target <color=\"red\">escaped</color>!!!\nWE ARE DOOMED";
                    References.instance.menuManager.Activate(MenuState.GameOver);
                }
            }

            // For example, 12.345 s shows as 00:12:345.
            int milliseconds = (int)(countdownTimer * 1000) % 1000;
            int seconds = (int)countdownTimer;

            timerText.text = "00:" + seconds.ToString("00") + ":" + milliseconds.ToString("000");
            if (spawnTimer > 0)
            {
                spawnTimer -= Time.deltaTime;
            }
            else
            {
                // One roll per spawn slot, and only once the run message is on. With probability
                // 0.1, the target takes the slot instead of a bystander.
                if (References.instance.runMessage.enabled && !shoted && !targetSpawned && Random.Range(0f, 1f) < targetProbability)
                {
                    SpawnTarget();
                    // spawnTimer is not reset here, so a bystander follows on the next frame.
                    targetSpawned = true;
                    spawnIndex++;
                    if (spawnIndex >= deeps.Count)
                        spawnIndex = 0;
                }
                else
                {
                    Spawn(deeps[spawnIndex]);
                    spawnTimer = spawnDelay;
                    spawnIndex++;
                    if (spawnIndex >= deeps.Count)
                        spawnIndex = 0;
                }
            }
        }

        public void SpawnTarget()
        {
            CharacterController newCharacter = Instantiate(characterPrefab);
            newCharacter.name = characterPrefab.name + " (target)";
            // The tag lets the aiming code and CharacterController tell the target apart.
            newCharacter.tag = CharacterController.Target;

            var newGraphic = Instantiate(characterPrefabs[targetCharacterIndex]);
            newGraphic.transform.parent = newCharacter.graphicRoot.transform;
            newGraphic.transform.localPosition = Vector3.zero;

            var newLocalPosition = Vector3.forward * deeps[spawnIndex];
            newCharacter.transform.parent = characterParent;
            newCharacter.transform.localPosition = newLocalPosition;

            // Runs before the meshes are swapped, since it finds the part renderers by tag.
            newCharacter.Initialize();

            var newHead = heads[selectedHead];
            var newBody = bodys[selectedBody];
            var newLegs = legs[selectedLeg];

            // The part renderers must be SkinnedMeshRenderers; the cast throws otherwise.
            var hRenderer = (SkinnedMeshRenderer)newCharacter.head;
            var bRenderer = (SkinnedMeshRenderer)newCharacter.body;
            var lRenderer = (SkinnedMeshRenderer)newCharacter.legs;

            hRenderer.sharedMesh = newHead;
            bRenderer.sharedMesh = newBody;
            lRenderer.sharedMesh = newLegs;

            // Colliders take the same meshes, so aiming raycasts hit the shape as drawn.
            newCharacter.head.GetComponent<MeshCollider>().sharedMesh = newHead;
            newCharacter.body.GetComponent<MeshCollider>().sharedMesh = newBody;
            newCharacter.legs.GetComponent<MeshCollider>().sharedMesh = newLegs;

            targetText.text = "Target in";
        }

        //Funzione per lo spawn della preview
        public void SpawnPreview()
        {
            CharacterController newCharacter = Instantiate(characterPrefab);
            newCharacter.name = characterPrefab.name + " (preview)";

            var newGraphic = Instantiate(characterPrefabs[targetCharacterIndex]);
            newGraphic.transform.parent = newCharacter.graphicRoot.transform;
            newGraphic.transform.localPosition = Vector3.zero;

            // Also starts movement, which sets x from the curve, so the position is reset below.
            newCharacter.Initialize(); //inizializza tutto
            newCharacter.animator.Play("Idle"); //forza a idle

            var newHead = heads[selectedHead];
            var newBody = bodys[selectedBody];
            var newLegs = legs[selectedLeg];

            var hRenderer = (SkinnedMeshRenderer)newCharacter.head;
            var bRenderer = (SkinnedMeshRenderer)newCharacter.body;
            var lRenderer = (SkinnedMeshRenderer)newCharacter.legs;

            hRenderer.sharedMesh = newHead;
            bRenderer.sharedMesh = newBody;
            lRenderer.sharedMesh = newLegs;

            // Disabling the controller too keeps its Update from switching to Death, which it
            // plays whenever movement is disabled. It also keeps the preview from being destroyed.
            newCharacter.enabled = false;
            newCharacter.characterMovement.enabled = false;
            // Unlike walkers, the preview is parented to previewPosition and sits at its origin.
            newCharacter.transform.parent = previewPosition;
            newCharacter.transform.localPosition = Vector3.zero;
            newCharacter.transform.localRotation = Quaternion.identity;
        }

        public void Spawn(float depth)
        {
            CharacterController newCharacter = Instantiate(characterPrefab);
            newCharacter.name = characterPrefab.name + " (" + depth + ")";
            var prefabIndex = Random.Range(0, characterPrefabs.Count);
            var newGraphic = Instantiate(characterPrefabs[prefabIndex]);
            newGraphic.transform.parent = newCharacter.graphicRoot.transform;
            newGraphic.transform.localPosition = Vector3.zero;
            var newLocalPosition = Vector3.forward * depth;
            newCharacter.transform.parent = characterParent;
            newCharacter.transform.localPosition = newLocalPosition;

            newCharacter.Initialize();


            // Meshes are laid out in blocks of five per prefab. For example, prefab 1 draws from
            // indices 5 to 9.
            var newHead = heads[Random.Range(0, 5) + (prefabIndex * 5)];
            var newBody = bodys[Random.Range(0, 5) + (prefabIndex * 5)];
            var newLegs = legs[Random.Range(0, 5) + (prefabIndex * 5)];

            // A bystander never wears the target's whole look: a match takes other legs from the
            // same block, which otherLegs holds at the same place less the target's.
            if (newHead == heads[selectedHead] && newBody == bodys[selectedBody] && newLegs == legs[selectedLeg])
                newLegs = legs[otherLegs[Random.Range(0, 4) + (prefabIndex * 5)]];

            var hRenderer = (SkinnedMeshRenderer)newCharacter.head;
            var bRenderer = (SkinnedMeshRenderer)newCharacter.body;
            var lRenderer = (SkinnedMeshRenderer)newCharacter.legs;

            hRenderer.sharedMesh = newHead;
            bRenderer.sharedMesh = newBody;
            lRenderer.sharedMesh = newLegs;

            newCharacter.head.GetComponent<MeshCollider>().sharedMesh = hRenderer.sharedMesh;
            newCharacter.body.GetComponent<MeshCollider>().sharedMesh = bRenderer.sharedMesh;
            newCharacter.legs.GetComponent<MeshCollider>().sharedMesh = lRenderer.sharedMesh;
        }
    }
}
