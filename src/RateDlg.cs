using UnityEngine;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class RateDlg : ConfirmDlg {

    /// <summary>
    /// Confirm only forwards to RiseSdk.Rate; the rest of the dialog behaviour comes from
    /// ConfirmDlg.
    /// </summary>
    protected override void OnConfirm()
    {
        RiseSdk.Instance.Rate();
    }
}
