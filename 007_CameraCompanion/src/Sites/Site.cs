/*
 * Describes a site by name, id and organization id; name and id must be non-blank. Equality and
 * hash code use the id alone, so two instances with the same id but different names are equal.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Sites
{
	public class Site
	{
		public Site(string name, string id, string organizationId )
		{
			Parameter.RequiresNotNullOrWhiteSpace(name);
			Parameter.RequiresNotNullOrWhiteSpace(id);
			Name = name;
			Id = id;
			OrganizationId = organizationId;
		}

		public string Id { get; }

		public string Name { get; }

		public string OrganizationId { get; }

		public override string ToString()
		{
			return Name + " id: " + Id;
		}

		public override bool Equals(object obj)
		{
			if( ReferenceEquals(null , obj) )
				return false;

			if( ReferenceEquals(this , obj) )
				return true;

			// The exact type check stops a subclass instance from equaling a base-class instance.
			if( obj.GetType() != GetType() )
				return false;

			return Equals((Site)obj);
		}

		public override int GetHashCode()
		{
			if( Id == null )
				return 0;

			return Id.GetHashCode();
		}

		protected bool Equals(Site other)
		{
			return Id == other.Id;
		}
	}
}
