// Stand-in for StrangeIoC (global attributes): Inject, PostConstruct, Construct, Deconstruct mark what the injector fills and calls.
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class Inject : Attribute
{
	public Inject() { }
	public object name { get; set; }
}

[AttributeUsage(AttributeTargets.Method)]
public class PostConstruct : Attribute { }

[AttributeUsage(AttributeTargets.Method)]
public class Deconstruct : Attribute { }

[AttributeUsage(AttributeTargets.Constructor)]
public class Construct : Attribute { }
