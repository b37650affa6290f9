/*
 * Puts a fresh copy of a model prefab under a parent object, scaled to 0.6 and centred with no
 * rotation, then strips it of physical behaviour. Its 2D colliders are disabled and its 2D
 * rigidbodies made kinematic. The meshes under its wheel pile, hay pile and pine children are
 * hidden. PlaceModelInBlock clears the parent's existing children first, while PlaceDragModel adds
 * the copy alongside them.
 */
using UnityEngine;

public class ModelHandler : MonoBehaviour {

	private const string WHEELPILES = "WheelPiles";
	private const string HAYPILES = "Haypiles";
	private const string TREES = "Pines";

	public void PlaceModelInBlock(GameObject paramParentObj, GameObject paramModelPrefab){
		if (paramParentObj.transform.childCount > 0) {
			DeletePreviousBlock (paramParentObj);
		}
		TurnOffBlocksCollidersAndPhysics (InstantiateModel (paramParentObj, paramModelPrefab));
	}

	public void PlaceDragModel(GameObject paramParentObj, GameObject paramModelPrefab){
		TurnOffBlocksCollidersAndPhysics (InstantiateModel (paramParentObj, paramModelPrefab));
	}

	private GameObject InstantiateModel(GameObject paramParentObj, GameObject paramModelPrefab){
		GameObject tempModel = Instantiate (paramModelPrefab);

		tempModel.transform.SetParent (paramParentObj.transform);
		tempModel.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
		tempModel.transform.localPosition = Vector3.zero;
		tempModel.transform.localRotation = Quaternion.identity;
		return tempModel;
	}

	private void DeletePreviousBlock(GameObject paramObj){
		// Unity's Destroy only takes effect at the end of the frame, so childCount stays fixed
		// during this loop and every child is reached; the old models still exist next to the new
		// copy until then.
		for (int i = 0; i < paramObj.transform.childCount; i++) {
			Destroy (paramObj.transform.GetChild (i).gameObject);
		}
	}

	private void TurnOffBlocksCollidersAndPhysics(GameObject paramObj){
		BoxCollider2D[] tempBox = paramObj.GetComponentsInChildren<BoxCollider2D> ();
		CircleCollider2D[] tempCircle = paramObj.GetComponentsInChildren<CircleCollider2D> ();
		PolygonCollider2D[] tempPolygon = paramObj.GetComponentsInChildren<PolygonCollider2D> ();

		Rigidbody2D[] tempRigid = paramObj.GetComponentsInChildren<Rigidbody2D> ();

		if (paramObj.transform.FindChild (WHEELPILES)) {
			MeshRenderer[] renderers = paramObj.transform.FindChild (WHEELPILES).GetComponentsInChildren<MeshRenderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				renderers [i].enabled = false;
			}
		}
		if (paramObj.transform.FindChild (HAYPILES)) {
			MeshRenderer[] renderers = paramObj.transform.FindChild (HAYPILES).GetComponentsInChildren<MeshRenderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				renderers [i].enabled = false;
			}
		}
		// Pines are looked for both under a Graphics child and directly under the model, so either
		// prefab layout gets its pine meshes hidden; a missing child just skips its block.
		if (paramObj.transform.FindChild ("Graphics/Pines")) {
			MeshRenderer[] renderers = paramObj.transform.FindChild ("Graphics/Pines").GetComponentsInChildren<MeshRenderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				renderers [i].enabled = false;
			}
		}
		if (paramObj.transform.FindChild (TREES)) {
			MeshRenderer[] renderers = paramObj.transform.FindChild (TREES).GetComponentsInChildren<MeshRenderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				renderers [i].enabled = false;
			}
		}

		for (int i = 0; i < tempBox.Length; i++) {
			tempBox [i].enabled = false;
		}
		for (int i = 0; i < tempCircle.Length; i++) {
			tempCircle [i].enabled = false;
		}
		for (int i = 0; i < tempPolygon.Length; i++) {
			tempPolygon [i].enabled = false;
		}
		for (int i = 0; i < tempRigid.Length; i++) {
			// Kinematic bodies are not moved by gravity or collisions, so the copy stays where
			// InstantiateModel placed it.
			tempRigid [i].isKinematic = true;
		}
	}
}
