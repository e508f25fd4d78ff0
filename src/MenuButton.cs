/*
 * Pointer feedback for a button using DOTween. Hovering scales it to size times its starting scale
 * over 0.2 s, leaving tweens it back, and clicking adds a short punch of 0.1 on every axis.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Min(1) keeps the hover scale at least the starting scale; for example, 1.1 grows the button
    /// by 10%.
    /// </summary>
    [Min(1)] [SerializeField] private float size;
    private Vector3 startingScale;

    private void Start()
    {
        startingScale = transform.localScale;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10).SetEase(Ease.OutBounce);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.DOScale(startingScale * size, 0.2f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(startingScale, 0.2f);
    }
}
