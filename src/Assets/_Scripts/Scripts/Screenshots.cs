/*
 * Saves a PNG of the screen into a Screenshots folder under the settings folder, named after the
 * tuner's current channel and the local time to the second.
 */
using System;
using System.IO;
using UnityEngine;

public class Screenshots : MonoBehaviour
{
	public FakeTVTuner tuner;

	void Awake()
	{
		if (tuner == null)
			tuner = FindObjectOfType<FakeTVTuner>();
	}

	public void Screenshot()
	{
		string folder = Paths.Settings + "Screenshots/";
		// Created if absent; an existing folder is left as it is.
		Directory.CreateDirectory(folder);

		string path = folder + tuner.currentChannel.Name + " " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".png";
		ScreenCapture.CaptureScreenshot(path);
		Debug.Log("Screenshot: " + path);
	}
}
