// Stand-ins for Unity's packages (Input System, TextMeshPro, Cinemachine, Post Processing, EventSystems)
// and for DOTween: only what the scripts and the example call; not the real packages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
    }

    public class InputActionAsset : Object
    {
        internal readonly List<InputAction> actions = new();

        // Reads the actions and their keyboard bindings of an .inputactions file.
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            using var doc = JsonDocument.Parse(json);
            foreach (var map in doc.RootElement.GetProperty("maps").EnumerateArray())
            {
                foreach (var action in map.GetProperty("actions").EnumerateArray())
                    asset.actions.Add(new InputAction { name = action.GetProperty("name").GetString() });
                foreach (var binding in map.GetProperty("bindings").EnumerateArray())
                    asset.FindAction(binding.GetProperty("action").GetString()).keys.Add(binding.GetProperty("path").GetString().Split('/').Last());
            }
            return asset;
        }

        public InputAction FindAction(string actionNameOrId) =>
            actions.Find(a => a.name.Equals(actionNameOrId, StringComparison.OrdinalIgnoreCase));
    }

    public class InputAction
    {
        public string name;
        internal readonly List<string> keys = new();
        public event Action<CallbackContext> started, performed, canceled;

        public struct CallbackContext { }

        internal void Fire(bool down)
        {
            if (down)
            {
                started?.Invoke(default);
                performed?.Invoke(default);
            }
            else canceled?.Invoke(default);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile : Object
    {
        public List<PostProcessEffectSettings> settings = new();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class FloatParameter
    {
        public float value;
    }

    public class PostProcessEffectSettings : Object
    {
        public FloatParameter intensity = new();
    }

    public class LensDistortion : PostProcessEffectSettings { }
    public class ChromaticAberration : PostProcessEffectSettings { }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public class TMP_Text : MonoBehaviour
    {
        public string text;
        public TMP_FontAsset font;
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace Cinemachine
{
    // The camera keeps to its target.
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;

        private void Update()
        {
            // Sets x and y to the target's outright in Update, with none of the damping, offsets
            // or blending of the real virtual camera.
            if (Follow) transform.position = new Vector3(Follow.position.x, Follow.position.y, transform.position.z);
        }
    }
}

namespace DG.Tweening
{
    public enum Ease { Unset, OutBounce }

    public class Tweener
    {
        internal Ease ease;

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }
    }

    // Tweens a transform's scale over the frames.
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return Run(target, duration, k => Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10)
        {
            Vector3 from = target.localScale;
            return Run(target, duration, k => from + punch * (MathF.Sin(k * vibrato * MathF.PI) * (1 - k)));
        }

        private static Tweener Run(Transform target, float duration, Func<float, Vector3> at)
        {
            var tween = new Tweener();
            float elapsed = 0;
            Engine.tweens.Add(() =>
            {
                if (!target) return false;
                // Time advances by the fixed Step per frame rather than by the real elapsed time
                // that DOTween uses.
                elapsed += Engine.Step;
                float k = Math.Min(elapsed / duration, 1);
                // Every ease but OutBounce runs linear here, while DOTween's default ease is
                // OutQuad.
                target.localScale = at(tween.ease == Ease.OutBounce ? OutBounce(k) : k);
                return k < 1;
            });
            return tween;
        }

        private static float OutBounce(float k)
        {
            const float n = 7.5625f, d = 2.75f;
            if (k < 1 / d) return n * k * k;
            if (k < 2 / d) return n * (k -= 1.5f / d) * k + 0.75f;
            if (k < 2.5f / d) return n * (k -= 2.25f / d) * k + 0.9375f;
            return n * (k -= 2.625f / d) * k + 0.984375f;
        }
    }
}
