using PRIRATIX;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Recording entry points. No screen recorder is built in, so nothing is recorded; stopping calls
/// the delegate it is handed at once, as a finished conversion would.
/// </summary>
public class RecordingTool : SingletonMB<RecordingTool>
{
	public delegate void OnVideoConverted();

	private OnVideoConverted ConvertedDelegate;

	public void StopRecording(OnVideoConverted OnConverted)
	{
		ConvertedDelegate = OnConverted;
		ConvertedDelegate();
	}

	public void StartRecording(string fileName, string folderName)
	{
	}
}
