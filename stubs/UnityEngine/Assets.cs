// Stand-in for the Unity engine: sound, sprites and 3D text. Nothing is drawn or heard; the
// AudioSource keeps what it played, so a run can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            played.Add(clip);
        }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        public int fontSize;
    }
}
