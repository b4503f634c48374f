/*
 * Byte-sized codes for which custom authentication provider a chat client uses.
 */
using ExitGames.Client.Photon;
namespace ExitGames.Client.Photon.Chat
{
	public enum CustomAuthenticationType : byte
	{
		Custom,
		Steam,
		Facebook,
		/// <summary>
		/// None is 255, separate from the provider codes 0 to 2.
		/// </summary>
		None = 255
	}
}
