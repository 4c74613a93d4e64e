// Stand-in for the QR decoder plug-in's QRCodeDecodeController: there is no camera, so it reports
// the text that the player's `scan TEXT` shows it (Show), once per StartWork/Reset, as the decoder does.
using System.Collections.Generic;
using UnityEngine;

public delegate void QRScanFinished(string str);

public class QRCodeDecodeController : MonoBehaviour
{
    static readonly List<QRCodeDecodeController> enabledControllers = new List<QRCodeDecodeController>();

    public event QRScanFinished onQRScanFinished;

    bool working = true;    // the decoder opens its camera and decodes from the start
    bool reported;

    /// <summary>True between StartWork and StopWork.</summary>
    public bool IsWorking { get { return working; } }

    void OnEnable() { if (!enabledControllers.Contains(this)) enabledControllers.Add(this); }
    void OnDisable() { enabledControllers.Remove(this); }
    void OnDestroy() { enabledControllers.Remove(this); }

    public void StartWork() { working = true; reported = false; }
    public void StopWork() { working = false; }

    /// <summary>Lets the decoder report the next code it sees.</summary>
    public void Reset() { reported = false; }

    /// <summary>
    /// The camera shows text: every enabled, working controller that has not reported since its
    /// last StartWork/Reset reports it once. Called on the main thread.
    /// </summary>
    public static void Show(string text)
    {
        foreach (QRCodeDecodeController c in enabledControllers.ToArray())
        {
            if (c == null || !c.isActiveAndEnabled || !c.working || c.reported) continue;
            c.reported = true;
            QRScanFinished handler = c.onQRScanFinished;
            if (handler != null) handler(text);
        }
    }
}
