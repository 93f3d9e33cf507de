/*
 * Category tab button that records its starting screen position and, when its parent Categoria is
 * touched, slides 18 units up to its selected position.
 */
using UnityEngine;

public class CategoriaBtnBehaviour : BtnBehaviourAbstract
{
    private Categoria myCategoria;

	// Use this for initialization
    protected override void Start()
    {
        moveAxis = "y";
        myCategoria = transform.parent.GetComponent<Categoria>();
        myCategoria.TouchedCategoria += OnTouchedCategoria;
        nonSelectedPos = GetComponent<RectTransform>().position;
        selectedPos = new Vector3(nonSelectedPos.x, nonSelectedPos.y + 18, nonSelectedPos.z);
    }

    public void OnTouchedCategoria(Categoria c)
    {
        GoPosition(selectedPos);
    }
}
