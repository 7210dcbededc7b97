/*
 * Delegate types taking zero to three generic arguments; the Return forms give back a value of
 * type R, named as the last type parameter.
 */
using UnityEngine;


public delegate void vp_GlobalCallback();
public delegate void vp_GlobalCallback<T>(T arg1);
public delegate void vp_GlobalCallback<T, U>(T arg1, U arg2);
public delegate void vp_GlobalCallback<T, U, V>(T arg1, U arg2, V arg3);
public delegate R vp_GlobalCallbackReturn<R>();
public delegate R vp_GlobalCallbackReturn<T, R>(T arg1);
public delegate R vp_GlobalCallbackReturn<T, U, R>(T arg1, U arg2);
public delegate R vp_GlobalCallbackReturn<T, U, V, R>(T arg1, U arg2, V arg3);
