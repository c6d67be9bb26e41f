/*
 * Forwards clicks on a hero list item to the scene's HeroPanelController, which is found by object
 * name at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeroItem : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    private HeroPanelController heroPanelController;
    
    void Start()
    {
        heroPanelController = GameObject.Find("HeroPanelController").GetComponent<HeroPanelController>();
    }

    void Update()
    {
	
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        print("hero item clicked");
        // Clicks whose event reports scrolling are ignored, so scroll input does not select a
        // hero.
        if(eventData.IsScrolling() == false)
        {
            heroPanelController.OnHeroSelected(gameObject);
        }
    }
}
