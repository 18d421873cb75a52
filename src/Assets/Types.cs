namespace Behave.Assets
{
    /// <summary>
    /// Enums known to the serializer by key 58 to 65.
    /// </summary>
    internal enum TesterType { }
    internal enum PrioritySelectorType { }
    internal enum ComponentCompletionType { }
    internal enum ChildCompletionType { }
    internal enum OperatorType { }
    internal enum GateType { }
    internal enum MessageType { }
    internal enum ParameterType { }
}
