// Stand-in for the Swrve analytics SDK's in-app message types, named by the listener interfaces in
// src/Swrve/GeneratedFiles.cs; this stand-in shows no in-app messages, so they hold nothing.
namespace Swrve.Messaging
{
	public class SwrveMessageFormat
	{
	}

	public class SwrveButton
	{
	}

	public class SwrveMessage
	{
	}
}

namespace Swrve.REST
{
	public class RESTResponse
	{
	}
}
