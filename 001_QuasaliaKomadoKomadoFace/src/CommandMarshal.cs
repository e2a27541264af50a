/*
 * Lets one process send commands to another over a named Windows IPC channel using .NET Remoting.
 * CommandServer publishes an object under its type's full name on a port; CommandClient builds a
 * proxy from the same port name and type, so both sides must agree on both. Calling Order on that
 * proxy runs the handlers subscribed to TakeOrderEvent in the serving process.
 */
using System;
using System.Collections;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;

using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;

namespace Quasalia.Komado.KomadoFace
{
	class CommandMarshal : MarshalByRefObject
	{
		public CommandMarshal()
		{
		}

		public enum Command
		{
			Wakeup = 0,
		}

		public delegate void TakeOrderHandler(CommandMarshal sender, Command cmd);

		TakeOrderHandler orderHandlers = null;

		public event TakeOrderHandler TakeOrderEvent
		{
			// Synchronized locks the instance so concurrent subscribers don't lose each other's
			// delegates.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { orderHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { orderHandlers -= value; }
		}

		public void Order(Command cmd)
		{
			orderHandlers(this, cmd);
		}

		// Served for the life of the program, not for the default five-minute lease.
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	class CommandClient
	{
		IpcClientChannel channel;
		string serviceName;
		Type marshalType;


		public CommandClient(String ipcName, Type marshalObjectType)
		{
			channel = new IpcClientChannel();
			ChannelServices.RegisterChannel(channel, (object)channel is ISecurableChannel);
			serviceName = ipcName;
			marshalType = marshalObjectType;
		}

		public object MarshalObject
		{
			get
			{
				return Activator.GetObject(marshalType, "ipc://" + serviceName + "/" + marshalType.FullName);
			}
		}
	}

	class CommandServer
	{
		IpcServerChannel channel;

		public CommandServer(String ipcName, MarshalByRefObject marshalObj, Type typeid)
		{
			IDictionary props = new Hashtable();
			props["portName"] = ipcName;
			// Only the current user's account may connect to the port.
			props["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
			BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
			// Low restricts which types the binary formatter accepts in incoming calls.
			provider.TypeFilterLevel = TypeFilterLevel.Low;
			channel = new IpcServerChannel(props, provider);
			ChannelServices.RegisterChannel(channel, (object)channel is ISecurableChannel);
			RemotingServices.Marshal(marshalObj, typeid.FullName, typeid);
		}
	}
}
