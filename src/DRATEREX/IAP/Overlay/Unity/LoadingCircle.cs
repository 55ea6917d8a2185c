/*
 * Animates a spinner by cycling colours through a ring of images. Play starts an endless coroutine
 * through a DPBaseTask, and Stop disables the object and stops that task. _playing makes repeated
 * Play or Stop calls do nothing, so only one coroutine runs at a time. Each tick applies Color to
 * every image and moves each alpha one place along. In the editor, Update reapplies Color so the
 * tint shows without playing.
 */
using System.Collections;
using DRATEREX.Base;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    [ExecuteInEditMode]
    public class LoadingCircle : MonoBehaviour
    {
        [SerializeField]
        private Image[] _images;

        public float Framerate = 0.1f;

        public Color Color = Color.white;

        private DPBaseTask _task;

        private bool _playing = false;

        public void Play()
        {
            if (_playing) return;
            gameObject.SetActive(true);
            _task = new DPBaseTask(PlayCoroutine(), true);
            _playing = true;
        }

        public void Stop()
        {
            if (!_playing) return;

            gameObject.SetActive(false);
            _task.Stop();
            _playing = false;
        }

        private IEnumerator PlayCoroutine()
        {
            while (true)
            {
                MultiplyColor();
                var backupColor = _images[_images.Length - 1].color;

                // Runs from the end so each image copies its neighbour before that neighbour
                // changes, and the saved last colour wraps to image 0; for example, alphas [1,
                // 0.5, 0.2] become [0.2, 1, 0.5].
                for (var i = _images.Length - 1; i >= 0; i--)
                {
                    if (i > 0)
                        _images[i].color = _images[i - 1].color;
                    else
                        _images[0].color = backupColor;
                }

                yield return new WaitForSeconds(Framerate);
            }
        }

        public void OnDestroy()
        {
            if (_task != null)
                _task.Stop();
        }

        private void Update()
        {
            if (!Application.isPlaying)
                MultiplyColor();
        }

        private void MultiplyColor()
        {
            foreach (var image in _images) image.color = new Color(Color.r, Color.g, Color.b, image.color.a);
        }
    }
}
