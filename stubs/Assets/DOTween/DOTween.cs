// Stand-in for the DOTween kit: only its namespace is imported (SplashScreen.cs); nothing from it is used.
namespace DG.Tweening
{
}
