/*
 * Models a security role, with its authorizations, name and description, and grants or revokes it
 * for staff through form-encoded posts. AssignToStaff and RemoveFromStaff follow the same steps.
 * Each rejects an empty staff list, validates this role's Id and every staff Id, builds a repeated
 * staff= body, then posts it to a sub-path of the role's by-id URL.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources {
  [Serializable]
  [ElementType("security-role")]
  public class SecurityRole : Resource {
    [FieldName("authorizations")]
    public BribeVexList<Authorization> Authorizations { get; protected set; }

    [FieldName("name")]
    public string Name { get; protected set; }

    [FieldName("description")]
    public string Description { get; protected set; }

    internal static string Path => "security-roles";

    /// <summary>
    /// Returns "internal" for every version passed in; the argument is not read.
    /// </summary>
    public override string GetApiVersion(Version bribeVexVersion)
    {
        return "internal"; // This resource is marked as internal, and not available publically
    }

    /// <summary>
    /// Each read builds a new instance with a fixed Id, so changes to one copy never affect later
    /// reads.
    /// </summary>
    public static SecurityRole BribeVexAdministrator => new SecurityRole
    {
        Id = "Bxc",
        Name = "BribeVex Administrator",
        Description = "Administrator for the BribeVex System."
    };

    public Task<BribeVexResponse> AssignToStaff(IApiConnection connection, params Staff[] staffMembers) {
      if (staffMembers.Length == 0)
        throw new ArgumentException("At least 1 'Staff' object is required.");

      ValidateId();
      foreach (var staff in staffMembers)
        staff.ValidateId();

      // Example: staff with Ids "a b" and "c" give the body "staff=a%20b&staff=c".
      var input = string.Join("&", staffMembers.Select(s => $"staff={System.Uri.EscapeDataString(s.Id)}"));

      return connection.Post($"{connection.CreateByIdUrl<SecurityRole>(Id)}/assign-to-staff.{connection.Serializer.Extension}", input);
    }
    
    public Task<BribeVexResponse> RemoveFromStaff(IApiConnection connection, params Staff[] staffMembers) {
      if (staffMembers.Length == 0)
        throw new ArgumentException("At least 1 'Staff' object is required.");

      ValidateId();
      foreach (var staff in staffMembers)
        staff.ValidateId();

      var input = string.Join("&", staffMembers.Select(s => $"staff={System.Uri.EscapeDataString(s.Id)}"));

      return connection.Post($"{connection.CreateByIdUrl<SecurityRole>(Id)}/remove-from-staff.{connection.Serializer.Extension}", input);
    }

    public override string ToString() {
      return Name;
    }

  }

}
