using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What the game's scenes hold, built in code as the engine would load them. Meshes, materials,
    /// sounds and art are blank placeholders.
    /// </summary>
    public static class Scenes
    {
        public const int Boot = 0;

        static Mesh[] Meshes(int count)
        {
            var meshes = new Mesh[count];
            for (int i = 0; i < count; i++) meshes[i] = new Mesh();
            return meshes;
        }

        /// <summary>A game object created inactive, so its scripts wake once the caller has set their fields.</summary>
        public static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
        {
            var go = new GameObject(name) { tag = tag };
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Scene 0: the persistent root with GameManager and Regulator, and the SoundManager.</summary>
        public static void BuildBoot()
        {
            var root = Make("GameManager");
            var prefabs = Make("Prefabs", root.transform);
            var manager = root.AddComponent<GameManager>();
            root.AddComponent<Regulator>();
            manager.toggleMeshes = Meshes(4);
            manager.arrowMeshes = Meshes(4);
            manager.arrowFaceMeshes = Meshes(4);
            manager.fourMoverMeshes = Meshes(4);
            manager.pusherMeshes = Meshes(4);
            var materials = new List<Material>();
            for (int i = 0; i < 10; i++) materials.Add(new Material("Atlas " + i));
            manager.atlasMaterials = materials.ToArray();
            manager.arrowFaceObjects = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                var face = Make("ArrowFace " + i, prefabs.transform);
                face.AddComponent<MeshFilter>();
                face.AddComponent<MeshRenderer>();
                face.AddComponent<ArrowFace>().moveDirectionKey = (BoxMover.MoveDirection)new[] { 2, 1, 0, 3 }[i];
                face.AddComponent<BoxRenderController>();
                face.SetActive(true);
                manager.arrowFaceObjects[i] = face;
            }
            manager.fourMoverUVConfig = ScriptableObject.CreateInstance<FourMoverFace>();
            manager.fourMoverUVConfig.faces = Meshes(12);
            manager.levelColors = new[] { Color.white, Color.white, Color.white, Color.white };
            root.SetActive(true);

            var sound = Make("SoundManager");
            var soundManager = sound.AddComponent<SoundManager>();
            soundManager.efxSource = sound.AddComponent<AudioSource>();
            soundManager.efxSecSource = sound.AddComponent<AudioSource>();
            soundManager.musicSource = sound.AddComponent<AudioSource>();
            soundManager.musicSource.clip = new AudioClip("Menu music", 120f);
            soundManager.containerRotate = new AudioClip("Rotate", .5f);
            soundManager.selectBox = new AudioClip("Select", .2f);
            soundManager.moveBox = new AudioClip("Move", .3f);
            soundManager.toggleBlockSuccess = new AudioClip("Toggle", .3f);
            soundManager.toggleBlockFail = new AudioClip("Toggle fail", .3f);
            soundManager.puzzleCompletedSound = new AudioClip("Completed", 1f);
            soundManager.starAwarded = new AudioClip("Star", .4f);
            soundManager.activationSound = new AudioClip("Activation", .4f);
            soundManager.openQuitPanel = new AudioClip("Open quit", .2f);
            soundManager.closeQuitPanel = new AudioClip("Close quit", .2f);
            soundManager.winSound = new AudioClip("Win", 1f);
            sound.SetActive(true);
        }
    }
}
