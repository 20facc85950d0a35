// The app's language from the start: the phone's locale picks the terms file's column.
using System;
using Xunit;

public class LanguageTests
{
	// fr-FR gives French, es-ES the Castilian column, and a locale the app does not offer keeps English,
	// also after another language ran in this process.
	[Fact]
	public void TheWelcomeIsInThePhonesLanguageOrElseEnglish()
	{
		foreach (var (locale, welcome) in new[] { ("fr-FR", "Bienvenue ! Connectez votre robot pour commencer."),
			("es-ES", "¡Bienvenido! Conecta tu robot para empezar."), ("pt-BR", "Welcome! Connect your robot to get started.") })
		{
			Environment.SetEnvironmentVariable("ROBOTICS_LOCALE", locale);
			using (var app = new App(firstRun: true))
				Assert.Contains("Message  \"" + welcome + "\"", app.Do("wait 3", "tap Skip", "wait 1", "show AppVersion"));
		}
	}
}
