/*
 * Declares WantedPerson, a Person.Person subtype in the Wanted namespace that adds no members.
 */
using Person;

namespace Wanted
{
    public class WantedPerson : Person.Person
    {
        
    }
}
