using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GUIDebug : MonoBehaviour
{
    public Texture heathBtnUsagi;

    public Texture heathBtnBoss;

    public Rect startRect = new Rect(10f, 10f, 75f, 50f);

    public Rect memStartRect = new Rect(10f, 10f, 75f, 50f);

    public bool updateColor = true;

    public bool allowDrag = true;

    /// <summary>
    /// Seconds between FPS recomputations in Start, which also sets how long accum and frames build
    /// up.
    /// </summary>
    public float frequency = 0.5f;

    /// <summary>
    /// Clamped to 0..10 before building the "f" format string, so out-of-range values cannot break
    /// formatting.
    /// </summary>
    public int nbDecimal = 1;

    /// <summary>
    /// Sum of per-frame rates (timeScale / deltaTime), reset after each recomputation.
    /// </summary>
    private float accum = 0f;

    private int frames = 0;

    private UnityEngine.Color color = UnityEngine.Color.white;

    private string sFPS = string.Empty;

    private GUIStyle style;

    private UIContainer uiContainer;

    public virtual IEnumerator Start()
    {
        GameObject uiContainerObj = GameObject.FindGameObjectWithTag("UI");

        if (uiContainerObj != null)
            uiContainer = uiContainerObj.GetComponent(typeof(UIContainer)) as UIContainer;

        @accum = 0;
        @frames = 0;

        while (Application.isPlaying)
        {
            // Averages the accumulated per-frame rates, e.g. accum 900 over 15 frames gives 60;
            // with no frames it divides by 1, giving 0 instead of a division by zero.
            float fps = this.accum / (float)((this.frames <= 0) ? 1 : this.frames);
            this.sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));
            // At least 30 is green, at most 10 is red, anything between is yellow.
            this.color = ((fps >= 30f) ? UnityEngine.Color.green : ((fps <= 10f) ? UnityEngine.Color.red : UnityEngine.Color.yellow));
            @accum = 0;
            @frames = 0;

            yield return new WaitForSeconds(frequency);
        }
    }

    public virtual void DoMyWindow(int windowID)
    {
        GUI.Label(new Rect(0f, 0f, this.startRect.width, this.startRect.height), this.sFPS + " FPS " + RuntimeServices.op_Addition(RuntimeServices.op_Addition("v0.", StorageManager.Get("CURRENT_BUILD", 0)), "\ndpi: " + Screen.dpi), this.style);

        // The drag area covers the whole screen, so any point in the window drags it.
        if (allowDrag)
            GUI.DragWindow(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height));
    }

    public virtual void Update()
    {
        // Frames with zero deltaTime add 0 to avoid division by zero but are still counted.
        @accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        @frames++;
    }

    public virtual void OnGUI()
    {
    }
}
