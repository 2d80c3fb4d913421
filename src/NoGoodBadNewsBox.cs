/*
 * Destroys its own GameObject when DeleteBox is called, taking the box and its children with it.
 */
using UnityEngine;

public class NoGoodBadNewsBox : MonoBehaviour {

	public void DeleteBox(){
		Destroy(gameObject);
	}
}
