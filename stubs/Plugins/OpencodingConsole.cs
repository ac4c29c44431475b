// Stand-in for the Opencoding developer console's command handler system: the attribute that
// marks console commands, and unregistering an object's handlers. There is no console here, so
// nothing is ever registered and unregistering has nothing to remove.
using System;

namespace Opencoding.CommandHandlerSystem
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
	public class CommandHandlerAttribute : Attribute
	{
	}

	public static class CommandHandlers
	{
		public static void UnregisterCommandHandlers(object handlerObject)
		{
		}
	}
}
