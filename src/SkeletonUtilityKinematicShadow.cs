/*
 * Builds a physics copy of this bone hierarchy and drives the original bones from it. Start clones
 * the object before stripping joints, rigidbodies and colliders from the original. It then pairs
 * each shadow bone that has a Rigidbody with the original bone of the same name. FixedUpdate moves
 * the shadow root to follow this transform and copies each paired shadow bone's local pose onto
 * its original, so physics on the clone shows on the visible skeleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkeletonUtilityKinematicShadow : MonoBehaviour {
	public Transform parent;
	
	/// <summary>
	/// Maps each shadow bone transform to the original bone it drives; Start fills it once, and
	/// FixedUpdate reads it.
	/// </summary>
	Dictionary<Transform, Transform> shadowTable;
	GameObject shadowRoot;
	/// <summary>
	/// When true, the clone is hidden from the Hierarchy window but is still simulated.
	/// </summary>
	public bool hideShadow = true;
	
	void Start () {
		// The clone is taken first, so it keeps the joints, bodies and colliders that are
		// destroyed on the original below.
		shadowRoot = (GameObject)Instantiate(gameObject);
		if (hideShadow)
			shadowRoot.hideFlags = HideFlags.HideInHierarchy;
		
		if (parent == null)
			shadowRoot.transform.parent = transform.root;
		else
			shadowRoot.transform.parent = this.parent;
		
		shadowTable = new Dictionary<Transform, Transform>();
		
		// The clone also carries this component, and removing it stops the clone from spawning its
		// own shadow.
		Destroy(shadowRoot.GetComponent<SkeletonUtilityKinematicShadow>());
		
		shadowRoot.transform.position = transform.position;
		shadowRoot.transform.rotation = transform.rotation;
		
		// The distance from the origin to the transformed unit X point gives the world scale; for
		// example, an inherited scale of 2 gives 2.
		Vector3 pointRight = transform.TransformPoint(Vector3.right);
		float localToWorldScale = Vector3.Distance(transform.position, pointRight);
		
		// The clone is reset to unit scale, so its joint connected anchors are multiplied by that
		// factor to make up for the lost scale.
		shadowRoot.transform.localScale = Vector3.one;
		
		Joint[] jointTable = shadowRoot.GetComponentsInChildren<Joint>();
		foreach (Joint joint in jointTable){
			joint.connectedAnchor *= localToWorldScale;
		}
		
		// Only the original loses its joints, bodies and colliders, which leaves it to be posed
		// from the shadow.
		Joint[] joints = GetComponentsInChildren<Joint>();
		foreach (Joint j in joints)
			Destroy(j);
		
		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody r in rigidbodies)
			Destroy(r);
		
		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach (Collider c in colliders)
			Destroy(c);
		
		// Both arrays are gathered before the shadow bone components are destroyed, because
		// matching needs their boneName.
		SkeletonUtilityBone[] boneShadowTable = shadowRoot.GetComponentsInChildren<SkeletonUtilityBone>();
		SkeletonUtilityBone[] boneTable = GetComponentsInChildren<SkeletonUtilityBone>();
		foreach (SkeletonUtilityBone b in boneTable) {
			// The root bone is skipped, since FixedUpdate moves the shadow root through its
			// Rigidbody instead.
			if (b.gameObject == this.gameObject) continue;

			foreach (SkeletonUtilityBone s in boneShadowTable) {
				// Shadow bones without a Rigidbody are not paired, so their originals are never
				// overwritten in FixedUpdate.
				if (s.GetComponent<Rigidbody>() == null) continue;
				
				// The first match ends the search. If two original bones share a name, both match
				// the same shadow key, and Dictionary.Add throws on the second.
				if (s.boneName == b.boneName) {
					shadowTable.Add(s.transform, b.transform);
					break;
				}
			}
		}
		
		// Removing the shadow's bone components leaves the clone's transforms to its physics
		// bodies.
		foreach (SkeletonUtilityBone s in boneShadowTable)
			Destroy(s);
	}
	
	void FixedUpdate () {
		// MovePosition and MoveRotation move the root body to this transform during the physics
		// step, and its joints pull the chain along.
		shadowRoot.GetComponent<Rigidbody>().MovePosition(transform.position);
		shadowRoot.GetComponent<Rigidbody>().MoveRotation(transform.rotation);
		
		// Only local pose is copied, so each original bone keeps its own parent and follows just
		// its offset from that parent.
		foreach (KeyValuePair<Transform, Transform> entry in shadowTable) {
			entry.Value.localPosition = entry.Key.localPosition;
			entry.Value.localRotation = entry.Key.localRotation;
		}
	}
}
