/*
 * COM-visible contract with one Clone method that returns a plain object.
 */
using System.Runtime.InteropServices;

[ComVisible(true)]
public interface ISellariaClonable
{
	object Clone();
}
