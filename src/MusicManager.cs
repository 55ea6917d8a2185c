using UnityEngine;

/// <summary>
/// The background music. For the scene about to load it fades out the music that plays and fades in that
/// scene's own, if it has one: the music prefab Resources/Music/(scene name), an AudioSource with an
/// AudioVolumeControl, so it follows the global music volume. The music lasts across scene loads; a scene
/// with the same music keeps it playing.
/// </summary>
public static class MusicManager
{
    private const string MusicPath = "Music/";
    private const float FadeDuration = 1f;

    private static AudioVolumeControl currentMusic;
    private static string currentMusicName;

    public static void StartMusicFor(string sceneName)
    {
        AudioVolumeControl music = Resources.Load<AudioVolumeControl>(MusicPath + sceneName);

        if (currentMusic != null && music != null && currentMusicName == music.name)
        {
            return;
        }

        if (currentMusic != null)
        {
            currentMusic.FadeOut(FadeDuration, true);
        }

        currentMusic = null;
        currentMusicName = null;

        if (music == null)
        {
            return;
        }

        currentMusic = Object.Instantiate(music);
        currentMusicName = music.name;
        Object.DontDestroyOnLoad(currentMusic.gameObject);
        currentMusic.isMusic = true;
        currentMusic.FadeIn(FadeDuration);
        currentMusic.GetComponent<AudioSource>().Play();
    }
}
