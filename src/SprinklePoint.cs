/*
 * Holds a Full or Empty state, starting Empty, and a linked visual GameObject, with plain getters
 * and setters.
 */
using UnityEngine;

public class SprinklePoint : MonoBehaviour {

	public enum State{
		Full,Empty
	}

	private GameObject visual;
	private State state = State.Empty;

	public State GetPointState(){
		return state;
	}

	public void SetPointState(State newState) {
		state = newState;
	}

	public void SetVisual(GameObject obj){
		visual = obj;

	}

	public GameObject GetVisual(){
		return visual;
	}

}
