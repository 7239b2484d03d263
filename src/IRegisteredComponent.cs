/*
 * Contract for components that report a base class Type through a single method.
 */
using System;

public interface IRegisteredComponent
{
	Type GetRegisteredComponentBaseClassType();
}
