/*
 * Defines a command with a kind that serializes itself to bytes.
 */
namespace Quasalia.Komado.KomadoCore
{
    public enum CommandKind
    {
        Get
    }

    public interface IKomadoCommand
    {
        CommandKind Kind {
            get;
        }
        byte [] ToBytes();
    }
}
