/*
 * A gate driven by a lever through ILeverEvent: each LeverSwitched toggles it between open and
 * closed. Open disables its collider and sprite and shows the opened visuals, and closed does the
 * reverse. On each stage reset it returns to the openedAtStart state.
 */
using UnityEngine;

public class LeverGate : MonoBehaviour, ILeverEvent
{
    [SerializeField] private bool openedAtStart;
    /// <summary>
    /// Fetched in Start, so OpenGate and CloseGate need Start to have run first.
    /// </summary>
    private AnimateSprite animateSprite;

    [SerializeField] private GameObject[] openedVisuals;
    
    /// <summary>
    /// Tracks the current state so LeverSwitched knows which way to toggle.
    /// </summary>
    private bool opened = false;
    private void Start()
    {
        animateSprite = GetComponent<AnimateSprite>();
        GameManager.OnStageReset += OnReset;
        if (openedAtStart)
        {
            OpenGate();
        }
    }

    public void OpenGate()
    {
        opened = true;
        GetComponent<Collider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        foreach (GameObject g in openedVisuals)
        {
            g.SetActive(true);
        }

        animateSprite.ChangeSprite();
    }

    public void CloseGate()
    {
        opened = false;
        GetComponent<Collider2D>().enabled = true;
        GetComponent<SpriteRenderer>().enabled = true;
        foreach (GameObject g in openedVisuals)
        {
            g.SetActive(false);
        }

        animateSprite.ChangeSprite();
    }

    public void LeverSwitched()
    {
        if (opened)
        {
            CloseGate();
        }
        else
        {
            OpenGate();
        }
    }

    public void OnReset()
    {
        if (!openedAtStart)
        {
            CloseGate();
        }
        else
        {
            OpenGate();
        }
    }
}
