using System.Runtime.InteropServices;

/// <summary>
/// Native entry points of the iPhone plugin. Off the iPhone they are never called.
/// </summary>
public partial class Twitter {
	[DllImport("__Internal")]
	private static extern void _TwitterProfile(string _name);

	[DllImport("__Internal")]
	private static extern void _Tweet(string _tweet);
}
