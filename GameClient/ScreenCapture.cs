using System;
using UnityEngine;

/// <summary>
/// Sample script to take screenshots with a key
/// </summary>
public class ScreenCapture : MonoBehaviour 
{
    //What file name type to use while saving the screenshot
    public enum Types
    {
        Incrementing,
        Timestamp
    }
    public Types FileSuffixType = Types.Timestamp;

    //File name to be used while saving the screenshot
    public string FileName = "Screenshot";

    //The scaling factor to increase screenshot resolution. 4 means the screenshot resolution is captured in width * 4 and height * 4.
    public int SizeFactor = 4;

    /// <summary>
    /// Incrementing names restart at 1 each run, so earlier files with the same name may be
    /// overwritten.
    /// </summary>
    int counter = 1;

    private void Update()
    {
        //Key 'F12' is pressed
        if (Input.GetKeyDown(KeyCode.F12))
        {
            //Capture screenshot
            Application.CaptureScreenshot(string.Format("{0}/{1}_{2}.png",
                                                          Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                                                          FileName,
                                                          FileSuffixType == Types.Timestamp ? DateTime.Now.Ticks : counter),
            SizeFactor);
            // The counter advances only in incrementing mode, so switching modes mid-run keeps the
            // last count.
            if (FileSuffixType == Types.Incrementing)
            {
                counter++;
            }
        }
    }
}
