/*
 * Stand-in for SSMono.ComponentModel, which no package registry serves. That library only brought
 * the System.ComponentModel types to platforms that lack them; .NET has them itself, so this file
 * makes the namespace exist and hands TypeConverter, ITypeDescriptorContext and
 * TypeConverterAttribute on to System.ComponentModel.
 */
global using System.ComponentModel;

namespace SSMono.ComponentModel
{
}
