/*
 * Lets a Style attach behaviors through the BehaviorsInStyle attached property. That property
 * holds a collection of creators. Each time it changes on an element, every creator builds a new
 * Behavior that is added to the element's Interaction behaviors, so each element gets its own
 * behavior instances.
 */
using System.Windows;
using PeltaLin.UIKit.Behaviors;

namespace PeltaLin.UIKit.Behaviors
{
    public static class BehaviorManager
    {
        #region Attached props

        public static readonly DependencyProperty BehaviorsInStyleProperty = DependencyProperty.RegisterAttached("BehaviorsInStyle", typeof( BehaviorCreatorCollection ), typeof( BehaviorManager )
            , new UIPropertyMetadata(null, OnBehaviorsChanged));

        #endregion

        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(System.Windows.Interactivity.BehaviorCollection), typeof(BehaviorManager));  

        #region Static methods

        public static BehaviorCreatorCollection GetBehaviorsInStyle( DependencyObject obj )
        {
            return (BehaviorCreatorCollection)obj.GetValue( BehaviorsInStyleProperty );
        }

        private static void OnBehaviorsChanged( DependencyObject depObj, DependencyPropertyChangedEventArgs e )
        {
            // Null and any value that is not a BehaviorCreatorCollection are ignored. Behaviors
            // added from an earlier value are never removed here.
            if ( !(e.NewValue is BehaviorCreatorCollection) )
            {
                return;
            }

            var behaviorsInStyle = e.NewValue as BehaviorCreatorCollection;
            var interactionBehaviors = System.Windows.Interactivity.Interaction.GetBehaviors( depObj );

            // Each change appends behaviors without clearing the collection, so setting the
            // property twice leaves both sets attached.
            foreach ( IBehaviorCreator creator in behaviorsInStyle )
            {
                interactionBehaviors.Add( creator.Create() );
            }
        }

        /// <summary>
        /// Returns the Interaction behaviors collection of the object directly.
        /// </summary>
        public static System.Windows.Interactivity.BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            return System.Windows.Interactivity.Interaction.GetBehaviors(obj);
        }
        #endregion
    }
}
