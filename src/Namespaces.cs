// Namespaces the app's files import but take nothing from; declared here so those imports resolve.
namespace MeccaBrain
{
}
namespace User
{
}
namespace GameplayControllers
{
}
namespace SpinBrush
{
}
namespace GamePlugins
{
}
namespace AvilsLib
{
}
namespace Pelrolix.AssetAccess
{
}
namespace PRILENO.BLE
{
}
namespace OldMoatGames
{
}
