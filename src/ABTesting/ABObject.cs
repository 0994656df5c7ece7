/*
 * One A/B test setting of the player's cohort: a name and its value.
 */
namespace ABTesting
{
    public class ABObject
    {
        public ABObject(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }
}
