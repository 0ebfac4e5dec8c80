/*
 * Delete button for one placed shelf, holding its slot index.
 */
using UnityEngine;

public class AdtnlShelfDelete : MonoBehaviour {

	public int ShelfIndex { get; set; }

	public void OnDeleteBtn()
    {
        Singleton<AdtnlShelvesManager>.Instance.DeleteShelf(ShelfIndex);
    }
}
