/*
 * Opens Helpshift FAQ content for the Inspector-set faqID: a single FAQ, its FAQ section, or the
 * whole FAQ list.
 */
using UnityEngine;

public class OpenHSFAQ : MonoBehaviour
{
    [SerializeField] string faqID = string.Empty;

    public void OpenFAQ()
    {
        // Only IDs "148" and "147" send an analytics event first; any other ID just opens the FAQ.
        if(faqID == "148")
        {
            SwrveManager.Instance.SendEvent("Privacy Policy|Priivacy");
        }
        else if(faqID == "147")
        {
            SwrveManager.Instance.SendEvent("Terms of Service|Terms");
        }

        Helpshift.HelpshiftSdk.getInstance().showSingleFAQ(faqID);
    }
   
    public void ShowHSFAQSection()
    {
        Helpshift.HelpshiftSdk.getInstance().showFAQSection(faqID);
    }

    public void ShowHSContent()
    {
        Helpshift.HelpshiftSdk.getInstance().showFAQs();
    }
}
