using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Stone : MonoBehaviour 
{

	public Transform operationUI;

	public LevelWorldController lwc;

	public CameraManager cm;

	public Floor usedFloor;

	public Animator animator;
	// Use this for initialization
	public void Start ()
	{
		lwc = Camera.main.gameObject.GetComponent<LevelWorldController> ();
		cm = Camera.main.gameObject.GetComponent<CameraManager> ();
		animator = gameObject.GetComponent<Animator> ();
	}
	
	/// <summary>
	/// Ignores clicks over UI, checked by mouse on desktop or with no touch, else by first touch.
	/// While the camera moves, only the old operation UI is hidden.
	/// </summary>
	public void OnMouseUp(){

		bool res = false;
		if(Input.touchCount == 0 || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor
			|| Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			res =  !EventSystem.current.IsPointerOverGameObject() ;
		}
		else
		{
			res =  !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) ;
		}
		if (res)
		{
			lwc.hideGemOperationUI();
			if(!cm.isMove)
			{
				lwc.currentSelectGem =  transform.gameObject;
				
				operationUI.gameObject.SetActive(true);
				
				// This is a 0.5-second horizontal shake of strength 0.01, with one vibration and
				// no randomness.
				operationUI.DOShakeScale(0.5f,new Vector3(0.01f,0f,0f),1,0);
				
				lwc.playPlaceSoundEffect ();

				animator.Play("twinkle");
			}
		}
	}

	/// <summary>
	/// Unregisters and destroys the stone and frees its floor element. Destroy takes effect at
	/// frame end, so the later lines still run.
	/// </summary>
	public void Clear(){

		lwc.stones.Remove(gameObject);

		Destroy(gameObject);

		if (usedFloor != null && usedFloor.element != null) {
			usedFloor.element.elementCategory = ElementCategory.Nothing;
		}

		lwc.playPlaceSoundEffect ();

	}
}
