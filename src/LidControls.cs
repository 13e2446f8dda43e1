/*
 * Each frame shows either the open or the closed lid object, depending on whether InputProcessor
 * reports game input, and keeps exactly one of the two active.
 */
using UnityEngine;

internal sealed class LidControls : MonoBehaviour
{
    private static LidControls instance;

    [SerializeField] private GameObject lidOpenGo;
    [SerializeField] private GameObject lidClosedGo;

    internal static LidControls Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(LidControls)) as LidControls;

            if (instance != null)
                return instance;

            var go = new GameObject("LidControls");
            instance = go.AddComponent<LidControls>();

            return instance;
        }
    }
    internal GameObject LidOpenGo
    {
        get { return lidOpenGo; }
        set { lidOpenGo = value; }
    }
    internal GameObject LidClosedGo
    {
        get { return lidClosedGo; }
        set { lidClosedGo = value; }
    }

    private void Update()
    {
        UpdateLidInput();
    }

    private void UpdateLidInput()
    {
        // Polled every frame, so the lid opens while the left button is held inside the input
        // region in the Game state, and closes on the first frame that this stops.
        SwitchLidTo(InputProcessor.Instance.IsAnyGameInput());
    }

    /// <summary>
    /// Both objects must be assigned, because they are always switched together as a pair.
    /// </summary>
    internal void SwitchLidTo(bool isLidOpen)
    {
        LidOpenGo.SetActive(isLidOpen);
        LidClosedGo.SetActive(!isLidOpen);
    }
}
