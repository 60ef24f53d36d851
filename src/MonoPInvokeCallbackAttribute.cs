/*
 * Attribute whose constructor accepts a Type and stores nothing, so applying it only marks the
 * target.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
