/// <summary>
/// Box2D contact listener that passes each contact callback to the Entity objects stored as user
/// data on both fixtures, calling each side with its own fixture first. A callback is dropped
/// unless both fixtures carry user data, and user data of another type makes the cast throw.
/// </summary>
public class ContactManager : b2ContactListener
{
    public virtual void PreSolve(b2Contact contact, b2Manifold oldManifold) {
        Entity A = (Entity)contact.GetFixtureA().GetUserData();
        Entity B = (Entity)contact.GetFixtureB().GetUserData();

        if (A != null && B != null) {
            A.PreSolve(contact, contact.GetFixtureA(), contact.GetFixtureB(), oldManifold);
            B.PreSolve(contact, contact.GetFixtureB(), contact.GetFixtureA(), oldManifold);
        }
    }

    public virtual void BeginContact(b2Contact contact) {
        Entity A = (Entity)contact.GetFixtureA().GetUserData();
        Entity B = (Entity)contact.GetFixtureB().GetUserData();

        if (A != null && B != null) {
            A.addContact(contact, contact.GetFixtureA(), contact.GetFixtureB());
            B.addContact(contact, contact.GetFixtureB(), contact.GetFixtureA());

            if (A is PhysicsObject && B is PhysicsObject) {
                // Sound is processed once per new contact, and only when both sides are
                // PhysicsObject.
                global::@global.MANAGER.gameClass().processSoundContactsFrom((PhysicsObject)A, (PhysicsObject)B);
            }
        }
    }

    public virtual void EndContact(b2Contact contact) {
        Entity A = (Entity)contact.GetFixtureA().GetUserData();
        Entity B = (Entity)contact.GetFixtureB().GetUserData();
        if (A != null && B != null) {
            A.removeContact(contact, contact.GetFixtureA(), contact.GetFixtureB());
            B.removeContact(contact, contact.GetFixtureB(), contact.GetFixtureA());
        }
    }

    public virtual void PostSolve(b2Contact contact, b2ContactImpulse impulse) {
        Entity A = (Entity)contact.GetFixtureA().GetUserData();
        Entity B = (Entity)contact.GetFixtureB().GetUserData();

        if (A != null && B != null) {
            // Both entities receive the same contact and impulse, without being told which side
            // they are on.
            A.PostSolve(contact, impulse);
            B.PostSolve(contact, impulse);
        }
    }
}
