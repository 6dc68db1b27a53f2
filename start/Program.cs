// The example start doing the engine's part: it builds the first scene's persistent objects (the audio
// manager with its four sources, the loading overlay with its hidden background and runner sprites, and
// GameAttribute, which adds PlatformManager and LoginManager itself),
// prints each scene load, and runs the engine stand-in's frame loop until the game
// quits or the user stops it.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        SceneManager.sceneLoaded += (scene, mode) => Debug.Log("Loaded scene " + scene.name);
        GameObject audio = new GameObject("AudioManager");
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        audioManager.sourceMusic = audio.AddComponent<AudioSource>();
        audioManager.sourceSound = audio.AddComponent<AudioSource>();
        audioManager.sourceButton = audio.AddComponent<AudioSource>();
        audioManager.sourceCoin = audio.AddComponent<AudioSource>();
        LoadAsyncController loading = new GameObject("LoadingUI").AddComponent<LoadAsyncController>();
        loading.background = new GameObject("Background").AddComponent<UISprite>();
        loading.background.transform.parent = loading.transform;
        loading.background.alpha = 0;
        loading.background.gameObject.SetActive(false);
        loading.loadingRunner = new GameObject("Runner").AddComponent<UISprite>();
        loading.loadingRunner.transform.parent = loading.background.transform;
        new GameObject("GameAttribute").AddComponent<GameAttribute>();
        EngineLoop.Run();
    }
}
