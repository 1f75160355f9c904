/// <summary>
/// The tests marshal the context's native callback pointer to this signature and call it.
/// </summary>
public delegate void DispatchMessageDelegate(object message);
