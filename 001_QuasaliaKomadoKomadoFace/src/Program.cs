using System;

namespace Quasalia.Komado.KomadoFace
{
	static class Program
	{
		const string IpcName = "Quasalia.Komado.KomadoFace";

		/// <summary>
		/// The first start serves the orders until its standard input ends; a later start finds it
		/// by the IPC name, orders it to wake up and exits.
		/// </summary>
		static void Main()
		{
			CommandMarshal marshal = new CommandMarshal();
			marshal.TakeOrderEvent += (sender, cmd) => Console.WriteLine("Order: " + cmd);
			try
			{
				new CommandServer(IpcName, marshal, typeof(CommandMarshal));
			}
			catch (Exception)
			{
				CommandClient client = new CommandClient(IpcName, typeof(CommandMarshal));
				((CommandMarshal)client.MarshalObject).Order(CommandMarshal.Command.Wakeup);
				return;
			}
			Console.WriteLine("KomadoFace is running; close its input to end it.");
			Console.In.ReadToEnd();
		}
	}
}
