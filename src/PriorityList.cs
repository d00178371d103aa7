/*
 * Groups input handlers by integer priority, with SortedDictionary keeping the groups ordered from
 * the lowest number up. Presses and releases reach every handler in the lowest-numbered group
 * only; higher groups get nothing while it exists.
 */
using System.Collections.Generic;
using UnityEngine;


public class PriorityList {

	private SortedDictionary<int, List<InputHandler>> lists = new SortedDictionary<int, List<InputHandler>>();

	
	public PriorityList() { }
	

	public void Add(InputHandler ih, int priority) {
		// A handler added twice is stored, and called, twice.
		if (!lists.ContainsKey(priority)) lists[priority] = new List<InputHandler>();
		lists[priority].Add(ih);
	}
	
	public void Remove(InputHandler ih, int priority) {
		if (!lists.ContainsKey(priority)) return;
		lists[priority].Remove(ih);
		// Emptied groups are dropped so an empty group cannot hold the lowest slot and swallow
		// events.
		if (lists[priority].Count == 0) lists.Remove(priority);
	}

	public void OnButtonPressed(InputManager.Button button, InputManager.Type type) {
		var enumerator = lists.GetEnumerator();
		if (enumerator.MoveNext()) {
			 
			// Calls run on a copy so handlers may add or remove handlers without breaking the
			// loop.
			var hall = enumerator.Current.Value.ToArray();	
			foreach(var h in hall) {
				h.OnButtonPressed(button, type);
			} 
		}
	}
	
	public void OnButtonReleased(InputManager.Button button, InputManager.Type type) {
		var enumerator = lists.GetEnumerator();
		if (enumerator.MoveNext()) {
			var hall = enumerator.Current.Value.ToArray();	
			foreach(var h in hall) {
				h.OnButtonReleased(button, type);
			} 
		}
	}
}
