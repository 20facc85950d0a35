/*
 * Thin wrappers over the Helpshift SDK singleton. Each public method fetches the instance and
 * shows the full FAQ list, one FAQ section or a single FAQ by ID; three helpers pass fixed IDs to
 * ShowFaq.
 */
using UnityEngine;

using System.Collections.Generic;

public class HelpShiftContent : MonoBehaviour {
    private string termsOfService;

    public void ShowContent()
    {
        Helpshift.HelpshiftSdk.getInstance().showFAQs();
    }

    public void ShowTermsOfService()
    {
        this.ShowFaq("147");
    }

    public void TroubleLoggingIn()
    {
        this.ShowFaq("151");
    }

    public void TroubleRegistering()
    {
        this.ShowFaq("150");
    }

    public void TroubleMyAccount()
    {
        Helpshift.HelpshiftSdk instance = Helpshift.HelpshiftSdk.getInstance();
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Opens a whole section by a fixed ID instead of one FAQ.
        instance.showFAQSection("49");
    }

    public void ShowFAQSection(string faqID)
    {
        Helpshift.HelpshiftSdk.getInstance().showFAQSection(faqID);
    }

    public void ShowFaq(string id)
    {
        Helpshift.HelpshiftSdk.getInstance().showSingleFAQ(id);
    }

}
