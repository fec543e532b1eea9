/*
 * Lazy singleton base: the first Self access finds or creates a persistent AllManage object and
 * adds a T to it, and OnDestroy clears the cached instance.
 */
using UnityEngine;
public abstract class BaseManage<T> : MonoBehaviour where T : BaseManage<T>
{	
	
	private static T self;
	protected BaseManage(){}
	public static T Self
	{

		get
		{				
			if(self == null)
			{
				GameObject obj = GameObject.Find("AllManage");
				if(obj == null)
				{
					obj=new GameObject(); 
					obj.name="AllManage";
					DontDestroyOnLoad(obj);
				}
				
				self = obj.AddComponent<T>();
			}
			return self;
		}
	}
	
	void OnDestroy()
	{
		self = null;
	}
}
