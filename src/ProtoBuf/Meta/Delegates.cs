namespace ProtoBuf.Meta
{
	/// <summary>
	/// Occurs after the TypeModel has applied all default behavior
	/// to a MetaType, allowing the NamingStyle to be inferred for
	/// (at least) all mapped fields
	/// </summary>
	/// <param name="sender">The source of the event.</param>   
	/// <param name="args">Event data.</param>   
	public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);

	/// <summary>
	/// Raised with LockContentedEventArgs, which a TypeModel reports when a lock is contended.
	/// </summary>
	public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);
}
