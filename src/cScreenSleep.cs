/*
 * Sets the screen sleep timeout on start, -1 meaning never sleep, and restores the previous
 * timeout on destroy.
 */
using UnityEngine;

public class cScreenSleep : MonoBehaviour 
{
	[SerializeField]
	private bool _disableSleep;
	[SerializeField]
	private int _sleepTimer;

	int _orgTimer;

	
	void Start()
	{
		_orgTimer = Screen.sleepTimeout;
		if(_disableSleep)
		{
			Screen.sleepTimeout = -1;
		}
		else
		{
			Screen.sleepTimeout = _sleepTimer;
		}
	}

	void OnDestroy()
	{
		Screen.sleepTimeout = _orgTimer;
	}
}
