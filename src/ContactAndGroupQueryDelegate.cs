/*
 * Callback reporting query progress, passing each item through a raw pointer.
 */
using libts.service.ios.framework;
public unsafe delegate void ContactAndGroupQueryDelegate(int total,int current,void* item, ContactGetDataType type);
