/*
 * Keeps a first-in, first-out list of regulars waiting at the bed, plus staff and customer entry
 * points, with the list created in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasseuseBedView : MonoBehaviour {

    public Transform StaffEntry;
    public Transform CustomerEntry;

    public List<RegularCustomer> RegularQueue { get; set; }

    private void Awake () {
        RegularQueue = new List<RegularCustomer>();
    }

    /// <summary>
    /// Skips regulars already in the list, so each one appears at most once.
    /// </summary>
    public void Enqueue(RegularCustomer regular) {
        if (!RegularQueue.Contains(regular)) {
            RegularQueue.Add(regular);
        }
    }

    /// <summary>
    /// Removes the front entry; on an empty list RemoveAt(0) throws ArgumentOutOfRangeException.
    /// </summary>
    public void Dequeue() {
        RegularQueue.RemoveAt(0);
    }
}
