/*
 * Awake stores this as the shared instance; before that, the getter searches the scene for one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Master : MonoBehaviour
{
	public static Master _instance;
    public static Master instance
    {
        get
        {
            if (_instance == null) { _instance = FindObjectOfType<Master>(); }
            return _instance;
        }
    }


	void Awake()
	{
		_instance = this;
	}
}
