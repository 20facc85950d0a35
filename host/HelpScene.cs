// The help page, with what the code offers on it: a link to each section's page and its help
// (OpenURL), the FAQ (HelpShiftContent, OpenHSFAQ) in a footer whose pressed button stays above a
// blocking panel (HelpFooter); and the help overlays of the scan, animation, load, sliders and
// motion capture sections (ControllerFunctions), shown the first time each opens.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Prefab;

public static partial class MainScene
{
	static PanelWrapper HelpPage()
	{
		var page = Add<PanelWrapper>(root, "HelpPage", typeof(CanvasGroup));
		var go = page.gameObject;
		var links = Add(go, "Links");
		string[,] sections = { { "scan", "Connect" }, { "anim", "Animate" }, { "load", "Load" }, { "slid", "Sliders" }, { "moca", "Motion capture" },
			{ "bbld", "Behaviors" }, { "deci", "Decisions" }, { "trig", "Triggers" }, { "outp", "Outputs" }, { "settings", "Settings" } };
		for (int i = 0; i < sections.GetLength(0); i++)
		{
			var link = Button(links, sections[i, 0] + "Link", sections[i, 1]);
			var open = link.gameObject.AddComponent<OpenURL>();
			open.button = link;
			link.onClick.AddPersistentListener(open, "OnClick", sections[i, 0]);
		}

		// While a footer button is down, the panel covers its other buttons and the alternate one the links.
		var footer = Add<HelpFooter>(go, "HelpFooter");
		var faq = Button(footer.gameObject, "FAQButton", "FAQ");
		faq.onClick.AddPersistentListener(faq.gameObject.AddComponent<HelpShiftContent>(), "ShowContent");
		var buttons = new[] { faq, Faq(footer.gameObject, "PrivacyButton", "Privacy", "148", "OpenFAQ"),
			Faq(footer.gameObject, "TermsButton", "Terms of service", "147", "OpenFAQ"), Faq(footer.gameObject, "AccountHelpButton", "My account", "49", "ShowHSFAQSection") };
		foreach (var button in buttons)
		{
			Trigger(button.gameObject, EventTriggerType.PointerDown, footer, "SetButtonPressed", button);
			Trigger(button.gameObject, EventTriggerType.PointerDown, footer, "PressedButton", true);
			Trigger(button.gameObject, EventTriggerType.PointerUp, footer, "PressedButton", false);
		}
		Set(footer, "buttonsToDisable", buttons);
		Set(footer, "blockingPanel", Hidden(footer.gameObject, "FooterBlocker"));
		Set(footer, "altBlockingPanel", Hidden(go, "LinksBlocker"));

		var help = GameObject.Find("HelpersController").GetComponent<ControllerFunctions>();
		var overlays = Hidden(help.gameObject, "HelpPages");
		foreach (var section in new[] { "Scan", "Anim", "Load", "Slid", "Moca" })
		{
			var overlay = Add(overlays, section + "Help");
			Prefab.Text(overlay, "Text", section);
			Set(help, "objects" + section, new[] { overlay });
		}
		return page;
	}

	static Button Faq(GameObject footer, string name, string label, string id, string show)
	{
		var button = Button(footer, name, label);
		var faq = button.gameObject.AddComponent<OpenHSFAQ>();
		Set(faq, "faqID", id);
		button.onClick.AddPersistentListener(faq, show);
		return button;
	}
}
