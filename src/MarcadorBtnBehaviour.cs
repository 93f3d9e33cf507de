/*
 * Slides a marker's tab button between a resting and a selected position, and can show the
 * marker's unlock count. Start links the button to its parent Marcador, so touching that marker
 * moves the tab 11 units along x. GoStart and SetNonSelectedPos move it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarcadorBtnBehaviour : BtnBehaviourAbstract
{
    private Text qtytext;
    public Color groupCompletedColor; 
    private Marcador myMarcador;

    void Awake()
    {
        // QtyText stays null when there is no Qty child, and Marcador.SetHojas skips the count in
        // that case.
        if (transform.Find("Qty"))
            qtytext = transform.Find("Qty").GetComponent<Text>();
    }

    protected override void Start()
    {
        myMarcador = transform.parent.GetComponent<Marcador>();

        myMarcador.TouchedMarcador += this.OnTouchedMarcador;
        nonSelectedPos = GetComponent<RectTransform>().position;
        selectedPos = new Vector3(nonSelectedPos.x + 11, nonSelectedPos.y, nonSelectedPos.z);

        transform.Find("Text").GetComponent<Text>().text = transform.Find("Text").GetComponent<Text>().text.ToUpper();

        GoStart();
    }

    public void SetQtyText(string text)
    {
        qtytext.text = text;
    }

    public Text QtyText
    {
        get { return qtytext; }
    }

    private void ChangeColor(string col)
    {
        // The first read is overwritten, because TryParseHtmlString always assigns its out
        // parameter.
        Color colorX = GetComponent<Image>().color;
        ColorUtility.TryParseHtmlString(col, out colorX);
        print(colorX);
        GetComponent<Image>().color = colorX;
    }

    public override void GoStart()
    {
        GoPosition(nonSelectedPos);
    }

    public void GoSelected()
    {
        GoPosition(selectedPos);
    }

    public void OnTouchedMarcador(Marcador m)
    {
        GoPosition(selectedPos);
    }

    public void SetNonSelectedPos(Vector3 vector)
    {
        nonSelectedPos = vector;
        GoPosition(nonSelectedPos);
    }
}
