/*
 * Holds one licensed feature: an id, a display name, an enabled flag and a UTC expiry time. A
 * feature counts as usable only while it is enabled and not yet expired.
 */
using System;
using log4net;
using Language;

namespace Configuration
{
  public class Feature
  {
    public string id = null;
    public string name = null;
    public bool enabled = false;
    private string status;
    /// <summary>
    /// Until ExpiryDate or Set assigns it, this is DateTime.MinValue, so Expired() returns true
    /// straight away.
    /// </summary>
    private DateTime _ExpiryDateUtc;

    public Feature(string id)
    {
      this.id = id;
    }

    public bool Expired()
    {
      return (DateTime.UtcNow > this._ExpiryDateUtc);
    }

    /// <summary>
    /// Follows the same rule as Enabled() but returns the localized text for the state instead of a
    /// bool.
    /// </summary>
    public String Status()
    {
      if (enabled)
      {
        if (Expired())
        {
          return Language.Language.Expired;
        }
        return Language.Language.OK;
      }
      return Language.Language.Disabled;
    }

    public DateTime ExpiryDate
    {
      get { return this._ExpiryDateUtc; }
      set { this._ExpiryDateUtc = value; }
    }

    public bool Enabled()
    {
      if (enabled)
      {
        if (Expired())
        {
          return false;
        }
        return true;
      }
      return false;
    }

    public void Set(bool enabled, DateTime expiryDateUtc)
    {
      this.enabled = enabled;
      this._ExpiryDateUtc = expiryDateUtc;
    }
  }
}
