/*
 * Declares two marker attributes with no members or arguments.
 */
using System;

namespace Behave.Assets
{
    internal class DeprecatedAttribute : Attribute { public DeprecatedAttribute() { } }
    internal class RequiresRecords : Attribute { public RequiresRecords() { } }
}
