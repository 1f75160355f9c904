/*
 * Callback types for an environment fit run, reporting its start, errors, progress with a stop
 * flag, and end.
 */
using System;

public delegate void iTunesEnvFitStartedDelegate();
public unsafe delegate void iTunesEnvFitErrorDelegate(Int32 iErrorCode, sbyte* pMsg);
public unsafe delegate void iTunesEnvFitProcessDelegate(Int32 iProgress, Int32 iTotal, sbyte* pMsg, bool* bStop);
public delegate void iTunesEnvFitEndedDelegate( [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool bSucceed);
