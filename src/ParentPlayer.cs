/*
 * Carries a Player-tagged object along with this transform by making it a child on trigger entry,
 * restores its former parent on exit, and fires optional named events each time.
 */
using UnityEngine;

public 	class 		ParentPlayer 		: MonoBehaviour {
		Transform	parentHolder;
public	string		EventOnEnter;
public	string		EventOnExit;

	void OnTriggerEnter(Collider other)	{
		if (other.tag == "Player"){
			// A single field holds the old parent, so a second entry before an exit overwrites it.
			parentHolder = other.transform.parent;
			other.transform.parent = transform;
            if (EventOnEnter != string.Empty)
            {
                Events.TriggerEvent(EventOnEnter);
            }
		}
	}
	void OnTriggerExit (Collider other)	{
		if (other.tag == "Player"){
			other.transform.parent = parentHolder;
            if (EventOnExit != string.Empty)
            {
                Events.TriggerEvent(EventOnExit);
            }
        }
	}
}
