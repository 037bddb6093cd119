using PRIRATIX;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Recording entry points; both methods return without doing anything and the delegate is never
/// invoked.
/// </summary>
public class RecordingTool : SingletonMB<RecordingTool>
{
	public delegate void OnVideoConverted();

	private OnVideoConverted ConvertedDelegate;

	public void StopRecording(OnVideoConverted OnConverted)
	{
	}

	public void StartRecording(string fileName, string folderName)
	{
	}
}
