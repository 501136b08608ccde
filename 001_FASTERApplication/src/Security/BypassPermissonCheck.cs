using System;

namespace FASTER.Application.Security
{
  [Serializable()]
  public class BypassPermissonCheck : IDisposable
  {
    // Create Constructor Instance

    private bool disposedValue; // To detect redundant calls
    private readonly Security.ZENNOTIAPrincipal principal;
    /// <summary>
    /// The user must be a ZENNOTIAPrincipal; any other type throws InvalidCastException, and a null
    /// user fails when the flag is set.
    /// </summary>
    public BypassPermissonCheck(System.Security.Principal.IPrincipal user)
    {
      // Store principal information
      this.principal = (Security.ZENNOTIAPrincipal)user;
      // Bypass Permissions
      principal.BypassPermissionCheck = true; // Bypass Security Checks
    }

    protected virtual void Dispose(bool disposing)
    {
      // Only the first call clears the flag; later Dispose calls do nothing.
      if (!this.disposedValue)
      {
        // Release Permissions
        principal.BypassPermissionCheck = false; // Release Bypass Security Checks

        this.disposedValue = true;
      }
    }

    // This code added by Visual Basic to correctly implement the disposable pattern.
    ~BypassPermissonCheck() { Dispose(false); }

    public void Dispose()
    {
      // Do not change this code.  Put cleanup code in Dispose(ByVal disposing As Boolean) above.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

  }
}
