/// <summary>
/// Lists three button layouts a dialog may use: Ok, OkCancel and YesNo.
/// </summary>
public enum DialogButton
{
    Ok,
    OkCancel,
    YesNo
}
