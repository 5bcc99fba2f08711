/*
 * Describes a browser choice by a text description and a type name held as a string.
 */
namespace BRIBERIO.Abstract.API
{
    public interface IBrowser
    {
        string Description { get; set; }
        string BrowserReflectionType { get; set; }
    }
}
