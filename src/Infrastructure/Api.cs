
/*
 * Bundles the endpoint wrapper classes into one object, each property starting with its own new
 * instance so callers reach every service group without constructing it.
 */
namespace ElroTor.Infrastructure
{
    public class Api
    {
        public Account Account { get; set; } = new Account();

        public Gym Gym { get; set; } = new Gym();

        public Membership Membership { get; set; } = new Membership();

        public Product Product { get; set; } = new Product();

        public Schedule Schedule { get; set; } = new Schedule();

        public Visit Visit { get; set; } = new Visit();
    }
}
