/*
 * A Unity panel that edits one float field on a part object through reflection. The slider keeps
 * ValueSet and the label in step; Accept charges 55 money, writes ValueSet into every non-null
 * part reference through fieldInfo, then hides the panel. Callers set fieldInfo, one part
 * reference and StringValue before showing it.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ModMenu : MonoBehaviour
{
    public Text PartName;
    public Text PartValue;
    public Slider ValueSlider;
    
    public Button Accept;
    public Button Cancel;

    public TransmissionParts transmissionPart;
    public EngineParts enginePart;
    public DriveParts drivePart;
    public BodyParts bodyPart;

    public FieldInfo fieldInfo;
    [HideInInspector] public float ValueSet;
    [HideInInspector] public string StringValue;

    // Use this for initialization
    void Start ()
    {
       
        this.ValueSlider.onValueChanged.AddListener(delegate
        {
            this.onValueChange();
        });

        Cancel.onClick.AddListener(cancel);
        Accept.onClick.AddListener(Apply);
    }

    private void OnEnable()
    {
        // Refreshes the label on each showing, since the slider listener only fires on change;
        // "F0" rounds, so 12.6 shows as 13.
        PartValue.text = StringValue + ValueSet.ToString("F0");
    }

    public void onValueChange()
    {
        ValueSet = this.ValueSlider.value;
        PartValue.text = StringValue + ValueSet.ToString("F0");
    }
    public void Apply()
    {
       
        // The fee is taken before any field is written; a player who cannot pay it changes nothing.
        if (Data.GameSave.Money < 55)
            return;
        Data.GameSave.Money = Data.GameSave.Money - 55;
        // fieldInfo must match each non-null part's type, or SetValue throws after the fee is
        // taken.
        if (transmissionPart != null)
        {
            fieldInfo.SetValue(transmissionPart, ValueSet);
        }

        if (drivePart != null)
        {
            fieldInfo.SetValue(drivePart, ValueSet);
        }

        if (bodyPart != null)
        {
            fieldInfo.SetValue(bodyPart, ValueSet);
        }

        if (enginePart != null)
        {
            fieldInfo.SetValue(enginePart, ValueSet);
        }
        this.gameObject.SetActive(false);
    }

    public void cancel()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Nulls every reference, so a later Apply cannot write into a previously edited part.
    /// </summary>
    public void ClearPartsRef()
    {
        transmissionPart = null;
        drivePart = null;
        bodyPart = null;
        enginePart = null;
    }
}
