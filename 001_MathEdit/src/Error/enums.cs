/*
 * Declares error codes named for failed registry reads and writes.
 */
namespace Error
{
	public enum enumError
	{
		can_not_read_from_registry, can_not_write_to_registry, can_not_read_from_registry_CLASS_ROOT,
		can_not_write_to_registry_CLASS_ROOT
	}
}
