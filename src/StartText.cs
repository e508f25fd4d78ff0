/*
 * Flashes a short phrase chosen by GameManager.Instance.round, together with a sound and a brief
 * pulse of lens distortion and chromatic aberration, and hides it after one second. Separately,
 * Update swaps the text's font between fonts[0] and fonts[1] every timer seconds. ShowText is the
 * entry point: FlashText schedules HideText by name, and both start AnimateLensDistortion to ease
 * toward their targets.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Rendering.PostProcessing;
using TMPro;

public class StartText : MonoBehaviour
{
    string[] text0 = new string[] { "MORE OF ME?" };
    string[] text1 = new string[] { "BUT WAIT", "WAIT", "AGAIN" };
    string[] text2 = new string[] { "THERE'S MORE", "WAIT FOR MORE", "AGAIN", "MORE" };
    string[] text3 = new string[] { "MORE", "PERISH", "MUCH", "MUCH MORE", "AGAIN" };
    
    [SerializeField] private TMP_Text text;
    [SerializeField] private TMP_FontAsset[] fonts;
    [SerializeField] private float timer;

    [SerializeField] private PostProcessVolume postProcessVolume;
    [SerializeField] private float distortionAmount;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip audioClip;

    private float _currentTimer;
    private int _currentIndex;
    private LensDistortion lensDistortion;
    private ChromaticAberration chromaticAberration;
    private void Start()
    {
        // If the lens distortion setting is missing, its field stays null and the flash skips the
        // distortion animation.
        if (postProcessVolume.profile.TryGetSettings(out lensDistortion))
        {
            lensDistortion.intensity.value = 0f; // Nastavení hodnoty intenzity dle potřeby
        }
        if (postProcessVolume.profile.TryGetSettings(out chromaticAberration))
        {
            chromaticAberration.intensity.value = 0f; // Nastavení hodnoty intenzity dle potřeby
        }
    }

    // Update is called once per frame
    void Update()
    {
        _currentTimer += Time.deltaTime;

        // Alternates between index 0 and 1, so fonts needs at least two entries; with timer 0.25,
        // for example, the font changes four times a second.
        if (_currentTimer >= timer)
        {
            if (_currentIndex == 1)
            {
                _currentIndex = 0;
            }
            else
            {
                _currentIndex = 1;
            }
            text.font = fonts[_currentIndex];
            
            _currentTimer = 0;
        }
    }

    public void ShowText()
    {
        // Round 4 and above share text3, and a round below 1 shows nothing.
        if (GameManager.Instance.round == 1)
        {
            FlashText(1f, text0);
        }
        else if (GameManager.Instance.round == 2)
        {
            FlashText(1f, text1);
        }
        else if (GameManager.Instance.round == 3)
        {
            FlashText(1f, text2);
        }
        else if (GameManager.Instance.round >= 4)
        {
            FlashText(1f, text3);
        }
    }

    void FlashText(float flashTime, string[] flashText)
    {
        audioSource.PlayOneShot(audioClip);
        text.gameObject.SetActive(true);
        // Random.Range with ints never returns the length, so every phrase in the array can be
        // chosen.
        text.text = flashText[Random.Range(0, flashText.Length)];
        if (lensDistortion != null)
        {
            // Ramps the lens to distortionAmount and the chromatic aberration to 0.5; Invoke then
            // calls HideText by its method name after flashTime.
            StartCoroutine(AnimateLensDistortion(distortionAmount, 0.5f));
        }
        // Wait for timer

        Invoke("HideText", flashTime);
    }

    void HideText()
    {
        text.gameObject.SetActive(false);
        if (lensDistortion != null)
        {
            StartCoroutine(AnimateLensDistortion(0f, 0f));
        }
    }

    IEnumerator AnimateLensDistortion(float lens, float chrom)
    {
        // Eases over 0.15 s; going from 0 to 30, for example, the lens intensity is near 15 about
        // 0.075 s in, and after the loop both values are set to their targets.
        float animationTimer = 0.15f;
        float startValue = lensDistortion.intensity.value; // Počáteční hodnota intenzity lens distortion
        float elapsedTime = 0f;

        while (elapsedTime < animationTimer)
        {
            elapsedTime += Time.deltaTime;
            lensDistortion.intensity.value = Mathf.Lerp(startValue, lens, elapsedTime / animationTimer);
            chromaticAberration.intensity.value = Mathf.Lerp(startValue, chrom, elapsedTime / animationTimer);
            yield return null;
        }

        lensDistortion.intensity.value = lens;
        chromaticAberration.intensity.value = chrom;
    }
}
