/*
 * Fires the comeIn or goOut trigger on every listed Animator, so one call animates a whole UI
 * group.
 */
using UnityEngine;

public class controlAnim : MonoBehaviour {
    public Animator[] uiAnimators;
    [HideInInspector]
    public bool askingForInstantLife;

	public void comeIn(){
		for(uint i = 0;i < uiAnimators.Length;i++){
			uiAnimators[i].SetTrigger("comeIn");
		}
	}

	public void goOut(){
		for(uint i = 0;i < uiAnimators.Length;i++){
			uiAnimators[i].SetTrigger("goOut");
		}
    }
}
