/*
 * Exposes the spot where staff stand at the bucket.
 */
using UnityEngine;

public class BucketView : MonoBehaviour {
    public Transform StaffPos;
}
