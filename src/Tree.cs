/*
 * Map obstacle that a player can select to open its operation UI and later clear to free its map
 * element.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Tree : MonoBehaviour 
{
	public LevelWorldController lwc;

	public CameraManager cm;

	public Transform operationUI;

	/// <summary>
	/// Map cell the tree stands on; Clear marks it empty and placeable again.
	/// </summary>
	public Element element;

	public Animator animator;


	public void Start ()
	{
		lwc = Camera.main.gameObject.GetComponent<LevelWorldController> ();
		cm = Camera.main.gameObject.GetComponent<CameraManager> ();
		animator = gameObject.GetComponent<Animator> ();
	}
	
	public void OnMouseUp(){

		bool res = false;
		// On desktop platforms, or when there is no touch, the mouse pointer is checked; otherwise
		// the first touch is.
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
			// Any open gem operation UI is hidden first, so the tap closes it even while the
			// camera is moving.
			lwc.hideGemOperationUI();
			if(!cm.isMove)
			{
				// The tree is stored as the current selection in the field the controller uses for
				// gems.
				lwc.currentSelectGem =  transform.gameObject;
				
				operationUI.gameObject.SetActive(true);
				
				// This is a DOTween shake of 0.5 seconds on x only, with one vibration and no
				// randomness.
				operationUI.DOShakeScale(0.5f,new Vector3(0.01f,0f,0f),1,0);
				
				lwc.playPlaceSoundEffect ();

				animator.Play("twinkle");
			}
		}
	}

	public void Clear(){
		// Destroy is deferred to the end of the frame, so the lines after it still run.
		Destroy(gameObject);

		element.elementCategory = ElementCategory.Nothing;
		element.isPlace = true;

		lwc.playPlaceSoundEffect ();
	}
}
