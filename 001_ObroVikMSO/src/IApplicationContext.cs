namespace ObroVik.Projects.Common
{
    /// <summary>Marks the object that stands for an add-in inside its host. No member is called.</summary>
    public interface IApplicationContext
    {
    }

    /// <summary>Marks a module that may install unmanaged hooks in its host. No member is called.</summary>
    public interface IUnmanagedHooks
    {
    }
}
