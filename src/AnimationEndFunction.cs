using UnityEngine;
using UnityEngine.Events;

public class AnimationEndFunction : MonoBehaviour {
	
	//call to function
	public void function () {
		console.log("called");
		todo();
	}
	
	/// <summary>
	/// Starts empty, so calling function before assignment does nothing.
	/// </summary>
	public UnityAction todo = delegate {};

}
