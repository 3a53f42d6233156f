/*
 * Lists six capture modes: app capture, pixel reads or render-to-texture, each asynchronous or
 * synchronous.
 */
using UnityEngine;

public enum CaptureMethod
{
    AppCapture_Asynch,
    AppCapture_Synch,
    ReadPixels_Asynch,
    ReadPixels_Synch,
    RenderToTex_Asynch,
    RenderToTex_Synch
}
