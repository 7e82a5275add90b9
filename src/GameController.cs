using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	public Text score;
	
	/// <summary>
	/// Static so the flag outlives scene reloads; nothing shown here sets it.
	/// </summary>
	public static bool gameover = false;

	public static string languaje;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

	}


}
