/*
 * Decides whether the pointer is giving game input this frame, from the game state, the left mouse
 * button and a configurable screen region, and quits the application while Escape is held.
 */
using UnityEngine;

internal sealed class InputProcessor : MonoBehaviour
{
    private static InputProcessor instance;

    [Range(0, 1), SerializeField] private float inputWidthMin;
    [Range(0, 1), SerializeField] private float inputWidthMax;
    [Range(0, 1), SerializeField] private float inputHeightMin;
    [Range(0, 1), SerializeField] private float inputHeightMax;

    internal static InputProcessor Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(InputProcessor)) as InputProcessor;

            if (instance != null)
                return instance;

            var go = new GameObject("InputProcessor");
            instance = go.AddComponent<InputProcessor>();

            return instance;
        }
    }
    internal bool IsAnyGameInput()
    {
        // Converts pixels to screen fractions, so on a 1080-pixel-wide screen x = 540 becomes 0.5,
        // which is then compared with the 0..1 bounds.
        Vector2 normalizeMousePos = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);

        // The comparisons are strict, so a pointer exactly on a bound counts as outside.
        bool isMousePosInValidRegion = normalizeMousePos.x > inputWidthMin && normalizeMousePos.x < inputWidthMax &&
                                       normalizeMousePos.y > inputHeightMin && normalizeMousePos.y < inputHeightMax;

        // All three conditions are needed: Game state, left button held, and pointer inside the
        // region.
        return GameStateManager.Instance.CurrentGameState == GameStateManager.GameStates.Game && Input.GetMouseButton(0) && isMousePosInValidRegion;
    }

    private void Update()
    {
        if(Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
