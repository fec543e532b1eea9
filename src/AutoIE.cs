/*
 * Counts down two per-player timers, addcartime and FlyBoxTime, once per second in an endless
 * coroutine. Each stops at zero, and GameManager is told after every decrement. Self is set in
 * Start, and each StartIe call starts another loop.
 */
using UnityEngine;
using System.Collections;

public class AutoIE : MonoBehaviour 
{
	static AutoIE self=null;

    private AutoIE() { }
    [HideInInspector]
    public static AutoIE Self
    {
        get
        {
            return self;
        }
    }

    public void Start () 
	{
		self=this;
	}
	#region ETC
	public void StartIe()
	{
		StartCoroutine (TimeOut());
	}
	IEnumerator TimeOut()
	{
		for(;;)
		{
			yield return new WaitForSeconds(1f);
			if (ConfigManager.CurPlayerConfig.addcartime > 0)
			{
				ConfigManager.CurPlayerConfig.addcartime -= 1;
				GameManager.Self.UpdateComdCarTime();
			}
            if (ConfigManager.CurPlayerConfig.FlyBoxTime > 0)
            {
                ConfigManager.CurPlayerConfig.FlyBoxTime -= 1;
                GameManager.Self.UpdateFlyCarTime();
            }
		}
	}
	#endregion

}
