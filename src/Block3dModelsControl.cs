/*
 * Chooses a model prefab by type code (0 Models, 1 GravelModels, 2 DecorationModels) and block
 * index, and passes it to the ModelHandler on the first child of a grid place or drag object. The
 * rest is index arithmetic for rotated 2x2 pieces: reordering a piece's block list and finding
 * which block lands on the piece's starting grid place.
 */
using UnityEngine;


public class Block3dModelsControl : MonoBehaviour {

	public GameObject[] Models;
	public GameObject[] GravelModels;
	public GameObject[] DecorationModels;

	public void SetModelInGrid(GameObject paramGridPlace, int paramBlockNum, int paramType){
		if (paramType == 0) {
			// Nothing happens when the place has no child or the chosen slot is null, and type
			// codes other than 0 to 2 are ignored; paramBlockNum must be a valid index into the
			// chosen array.
			if (paramGridPlace.transform.childCount > 0 && Models [paramBlockNum] != null) {
				paramGridPlace.transform.GetChild (0).GetComponent<ModelHandler> ().PlaceModelInBlock (paramGridPlace.transform.GetChild (0).gameObject, Models [paramBlockNum]);
			}
		} else if (paramType == 1) {
			if (paramGridPlace.transform.childCount > 0 && GravelModels [paramBlockNum] != null) {
				paramGridPlace.transform.GetChild (0).GetComponent<ModelHandler> ().PlaceModelInBlock (paramGridPlace.transform.GetChild (0).gameObject, GravelModels [paramBlockNum]);
			}
		} else if (paramType == 2) {
			if (paramGridPlace.transform.childCount > 0 && DecorationModels [paramBlockNum] != null) {
				paramGridPlace.transform.GetChild (0).GetComponent<ModelHandler> ().PlaceModelInBlock (paramGridPlace.transform.GetChild (0).gameObject, DecorationModels [paramBlockNum]);
			}
		}
	}


	/// <summary>
	/// Moves each entry paramRotate places toward the front, wrapping once past the start: rotating
	/// [a,b,c,d] by 1 sends index 0 to -1 and then to 3, so the result is [b,c,d,a].
	/// </summary>
	public int[] SortBlocksToRotation(int paramRotate,int[] paramSprites){
		int[] newSprites = new int[paramSprites.Length];
		for (int blockPos = 0; blockPos < paramSprites.Length; blockPos++) {
			int newPos = blockPos;
			newPos -= paramRotate;
			if (newPos < 0) {
				newPos = paramSprites.Length + newPos;
			}
			newSprites [newPos] = paramSprites [blockPos];
		}
		return newSprites;
	}

	/// <summary>
	/// Unrotated order of a 2x2 piece's four blocks, the kind of list SortBlocksToRotation shifts.
	/// </summary>
	public int[] GetDefault2x2(){
		int[] output = new int[4];
		output [0] = 0;
		output [1] = 1;
		output [2] = 2;
		output [3] = 3;
		return output;
	}

	/// <summary>
	/// Gets the index of sprite which is placed to blockStartGridPlace, depending of blockRotation and blockNum
	/// </summary>
	/// <returns>The block start2x2.</returns>
	/// <param name="paramRotation">Rotation of the piece of eachblock</param>
	/// <param name="paramBlockname">Blockname.</param>
	/// <param name="paramBlocknum">Blocknum.</param>
	public int GetBlockStart2x2(int paramRotation, int paramBlockname, int paramBlocknum){
		int output = 0;

		// Compares rotation and block position as values 0 to 3 that wrap around. If they are
		// opposite (difference 2) the result is blocknum - 15, and if equal it is blocknum. If
		// rotation is one ahead it is blocknum - 14, and if one behind it is blocknum - 1. For
		// example, rotation 0 with block 3 counts as one ahead, so 50 gives 36. Any other pair
		// logs an error and returns -1.
		if (paramRotation - paramBlockname == 2 || paramBlockname - paramRotation == 2) {
			output = paramBlocknum - 14;
			output -= 1;
		} else if (paramRotation == paramBlockname) { //eachBlock == eachpiece
			output = paramBlocknum;
		} else if (paramRotation - 1 == paramBlockname || (paramRotation == 0 && paramBlockname == 3)) { //eachBlock.number +1 == eachpiece
			output = paramBlocknum - 14;
		} else if (paramRotation + 1 == paramBlockname || (paramRotation == 3 && paramBlockname == 0)) { //eachBlock.number -1 == eachpiece
			output = paramBlocknum - 1;
		} else {
			Debug.LogError ("Can't find grid place!");
			output = -1;
		}
		return output;
	}

	/// <summary>
	/// Same dispatch as SetModelInGrid, but PlaceDragModel adds the copy without first removing the
	/// child's existing models.
	/// </summary>
	public void SetModelOnDragObj(GameObject paramDragObjPlace, int paramBlockNum, int paramType){
		if (paramType == 0) {
			if (paramDragObjPlace.transform.childCount > 0 && Models [paramBlockNum] != null) {
				paramDragObjPlace.transform.GetChild (0).GetComponent<ModelHandler> ().PlaceDragModel (paramDragObjPlace.transform.GetChild (0).gameObject, Models [paramBlockNum]);
			}
		} else if (paramType == 1) {
			if (paramDragObjPlace.transform.childCount > 0 && GravelModels [paramBlockNum] != null) {
				paramDragObjPlace.transform.GetChild (0).GetComponent<ModelHandler> ().PlaceDragModel (paramDragObjPlace.transform.GetChild (0).gameObject, GravelModels [paramBlockNum]);
			}
		}else if (paramType == 2) {
			if (paramDragObjPlace.transform.childCount > 0 && DecorationModels [paramBlockNum] != null) {
				paramDragObjPlace.transform.GetChild (0).GetComponent<ModelHandler> ().PlaceDragModel (paramDragObjPlace.transform.GetChild (0).gameObject, DecorationModels [paramBlockNum]);
			}
		}
	}
}
