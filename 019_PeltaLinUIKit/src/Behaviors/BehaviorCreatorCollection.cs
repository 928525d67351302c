/*
 * Holds IBehaviorCreator instances as an ordered collection and adds no members of its own.
 */
using System.Collections.ObjectModel;
namespace PeltaLin.UIKit.Behaviors
{
    public class BehaviorCreatorCollection : Collection<IBehaviorCreator>
    {
    }
}
