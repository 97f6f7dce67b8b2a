/*
 * Plays back recorded throws for two dice. Start deserializes every JSON text asset in the
 * Recorded Animations resource folder. A mouse click or an acceleration magnitude above 3 replaces
 * the dice with new prefab instances driven by a random recording's animator controllers. It then
 * rolls a face from 0 to 5 for each die and shifts the die's texture to show it. OnGUI prints the
 * results as 1 to 6, and every frame logs the gyro flag, the acceleration and its peak since the
 * last throw.
 */
using System.Collections.Generic;
using MideRel.Logs;
using Newtonsoft.Json;
using UnityEngine;

public class ClickRecordedAnimatioPlayer : MonoBehaviour
{
	[SerializeField]
	private GameObject _dicePrefab;

	private GameObject[] _currDice;
	private List<RecordedAnimationData> _animations;

	private int _dice1Result = 1;
	private int _dice2Result = 1;

	private float maxGyro;

	private void Start()
	{
		TextAsset[] animations = Resources.LoadAll<TextAsset>("Recorded Animations");
		_animations = new List<RecordedAnimationData>(animations.Length);

		foreach (TextAsset animation in animations)
		{
			_animations.Add(JsonConvert.DeserializeObject<RecordedAnimationData>(animation.text));
		}
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0) || Input.acceleration.magnitude > 3f)
		{
			SetupPlaybackDice();
            // Resetting on each throw makes the logged peak cover only the time since that throw.
            maxGyro = 0;
		}

        if(Input.acceleration.magnitude > maxGyro)
        {
            maxGyro = Input.acceleration.magnitude;
        }

        string j = Input.gyro.enabled.ToString() + " userAcceleration = " + Input.acceleration + " => " + maxGyro;
        JalsaVio.Log(j);
	}


	private void SetupPlaybackDice()
	{
		DeleteDice();

		var rndValue = Random.Range(0, _animations.Count);
		RecordedAnimationData animationData = _animations[rndValue];

		// Always null here because DeleteDice has just cleared it, so fresh dice are built on
		// every throw.
		if (_currDice == null)
		{
			_currDice = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				_currDice[i] = Instantiate(_dicePrefab) as GameObject;
				_currDice[i].name = animationData.animatedObjectName[i];
				// Physics and collisions are turned off so only the animator moves the die.
				_currDice[i].GetComponent<Rigidbody>().isKinematic = true;
				_currDice[i].GetComponent<Collider>().enabled = false;

				Animator anim = _currDice[i].AddComponent<Animator>();

				// Resources.Load takes paths inside Resources without the file extension, so the
				// .controller suffix is removed.
				Object obj = Resources.Load("Recorded Animations/" + animationData.animationControllerPath[i].Replace(".controller", string.Empty));
				anim.runtimeAnimatorController = obj as RuntimeAnimatorController;
			}

			//Random Dice Result
			_dice1Result = Random.Range(0, 6);
			_dice2Result = Random.Range(0, 6);

			//Setup face
			SetupFaceOffset(_currDice[0], animationData.animationFaceResult[0], _dice1Result);
			SetupFaceOffset(_currDice[1], animationData.animationFaceResult[1], _dice2Result);
		}
	}

	private void DeleteDice()
	{
		//DeleteDice
		if (_currDice != null)
		{
			for (int i = _currDice.Length - 1; i >= 0; i--)
			{
				DestroyImmediate(_currDice[i]);
			}
			_currDice = null;
		}
	}

	/// <summary>
	/// Sets the horizontal texture offset in sixths of the face difference and keeps the vertical
	/// offset, e.g. recorded face 2 and rolled face 5 give 0.5.
	/// </summary>
	private void SetupFaceOffset(GameObject currDie, int oldDieFace, int newDieFace)
	{
		Renderer currRenderer = currDie.GetComponent<Renderer>();
		currRenderer.material.mainTextureOffset = new Vector2((1f / 6f) * (newDieFace - oldDieFace), currRenderer.material.mainTextureOffset.y);
	}

	public void OnGUI()
	{
		GUI.color = Color.white;
		GUILayout.BeginHorizontal();
		GUI.Box(new Rect(0, 0, 30, 30), (_dice1Result + 1).ToString("0"));
		GUI.Box(new Rect(40, 0, 30, 30), (_dice2Result + 1).ToString("0"));
		GUILayout.EndHorizontal();
	}
}

public class RecordedAnimationData
{
	public string animationName;
	public float animationDuration;

	//Camera Info
	public Vector3 recordingCameraPosition;
	public Quaternion recordingCameraRotation;

	//Dice Position
	public Vector3 diceLandingPosition;
	public Quaternion diceLandingRotation;

	//Per Dice Info
	public string[] animatedObjectName;
	public string[] animationAssetPath;
	public string[] animationControllerPath;
	public int[] animationFaceResult;

	/// <summary>
	/// Counts dice by the length of animationFaceResult; SetupPlaybackDice reads only indexes 0 and
	/// 1 of the per-dice arrays.
	/// </summary>
	public int RecordedDiceCount
	{
		get
		{
			return animationFaceResult.Length;
		}
	}
}
