/*
 * Loads entities from dictionary files into the entity manager, for scenes, parallax layers and
 * prefabs. loadEntitiesFrom reads the "Entities" array and creates each object from its "Type"
 * with the "Editor" prefix removed. It applies each "Properties" entry through setProperty, adds
 * vertices or joint anchors, and resolves deferred reference properties before calling loadEntity
 * on each new entity. setProperty builds a setter selector with toSetter and either defers the
 * value as a reference property or applies it at once according to its type. loadWorldFrom loads a
 * scene and then swaps each prefab placeholder for the contents of its prefab file through
 * loadPrefabFrom.
 */
using System;
using UnityEngine;

public class FileOperationsIOS : NSObject
{
    public static void NewProject()
    {
        @global.MANAGER.entityManager().clearAllEntities();
    }

    /// <summary>
    /// Builds an Objective-C style setter selector name. Example: "position" becomes
    /// "setPosition:". The name must have at least one character.
    /// </summary>
    public static string toSetter(string property)
    {
        string firstChar = property.substringToIndex(1);
        string upperFirst = firstChar.capitalizedString();
        string theRest = property.substringFromIndex(1);

        return "set" + upperFirst + theRest + ":";
    }

    public static void setProperty(string propertyName, object value, object @object)
    {
        // The checks run in order: the "ref" prefix, then the "objects" and "mountedSprites"
        // names, then a setter check, then dispatch on value type. A value of any type other than
        // those handled below is not applied.
        if (propertyName.hasPrefix("ref"))
        {
            propertyName = GameUtils.ripPrefix(propertyName, "ref");

            // The setter is built from the name with its prefix removed.
            string setterFirst = toSetter(propertyName);

            Property prop = null;

            if (value is NSNumber)
            {
                prop = (Property)PropertyRefObject.@object(@object, value, NSSelectorFromString(setterFirst));
            }
            else if (value is NSArray)
            {
                prop = (Property)PropertyList.@object(@object, value, NSSelectorFromString(setterFirst));
            }

            // The reference is only queued here; loadEntitiesFrom resolves the queue with
            // solveReferenceProperties once every entity in the file exists.
            @global.MANAGER.entityManager().addReferenceProperty(prop);
            return;
        }

        if (propertyName.isEqualToString("objects") || propertyName.isEqualToString("mountedSprites"))
        {
            string setterFirst = toSetter(propertyName);

            Property prop = null;

            if (value is NSArray)
            {
                prop = (Property)PropertyObjectArray.@object(@object, value, NSSelectorFromString(setterFirst));
            }

            @global.MANAGER.entityManager().addReferenceProperty(prop);
            return;
        }

        string setter = toSetter(propertyName);

        // Properties that the object has no setter for are logged and skipped.
        if (!ObjectRTTID.respondsToSelector(@object, NSSelectorFromString(setter)))
        {
            @global.CCLOGERROR("FileOperationsIOS.setProperty doesn't respond to setter! " + setter);
            return;
        }

        if (value is NSNumber)
        {
            ((NSObject)@object).setValue(value, propertyName);
            return;
        }

        if (value is string)
        {
            NSInvocation invocationMethod = GameUtils.createInvocationForSelector(NSSelectorFromString(setter), @object);
            // Index 2 is the first real argument, because NSInvocation reserves indices 0 and 1
            // for the receiver and the selector.
            invocationMethod.setArgument(ref value, 2);
            invocationMethod.invoke();
            return;
        }

        if (value is NSArray)
        {
            NSInvocation invocationMethod = GameUtils.createInvocationForSelector(NSSelectorFromString(setter), @object);

            NSArray valueCastToArray = (NSArray)value;
            object valueToCast;
            // "position" and "centerOffset" arrays become a CGPoint from the first two entries.
            // Any other array becomes a ccColor3B from the first three entries scaled by 255 and
            // truncated: [1, 0.5, 0] gives (255, 127, 0).
            if (propertyName.isEqualToString("position") || propertyName.isEqualToString("centerOffset"))
            {
                CGPoint pointToCast = new CGPoint(valueCastToArray.objectAtIndex(0).floatValue(), valueCastToArray.objectAtIndex(1).floatValue());
                valueToCast = pointToCast;
            }
            else
            {
                ccColor3B colorToCast = new ccColor3B((byte)(valueCastToArray.objectAtIndex(0).floatValue() * 255), (byte)(valueCastToArray.objectAtIndex(1).floatValue() * 255), (byte)(valueCastToArray.objectAtIndex(2).floatValue() * 255));
                valueToCast = colorToCast;
            }

            invocationMethod.setArgument(valueToCast, 2);
            invocationMethod.invoke();
            return;
        }
    }

    public static void displayError(string errorMsg)
    {
        @global.CCLOG("ERROR: %@", errorMsg);
    }

    public static bool loadParallaxFrom(string loadPath)
    {
        // The entity returned by the load is discarded, and false is returned whatever happens.
        loadEntitiesFrom(loadPath, OperationType.OPERATION_PARALLAX, null);

        return false;
    }

    public static Entity loadEntitiesFrom(string fullpath, OperationType operationType, PhysicsEntity prefab)
    {
        string name;

        // When the file cannot be read as a dictionary, an error is shown and null is returned
        // before anything changes.
        NSDictionary fileDictionary = NSDictionary.dictionaryWithContentsOfFile(fullpath);
        if (fileDictionary != null)
           @global.CCLOG("File exists");
        else
        {
            displayError(NSString.stringWithFormat("File doesn't exist: %@", fullpath));
            return null;
        }
        NSMutableArray arrayOfEntities = @global.MANAGER.entityManager().getEntities();

        // Save off new entities so we can resolve references at once
        NSMutableArray entitesAddList = new NSMutableArray().init();

        NSArray entitiesPlist = (NSArray)fileDictionary.objectForKey("Entities");

        // If saving prefab, we want to centralize the prefab at 0,0
        PhysicsEntity rootEntityForPrefab = null;

        CGPoint newPrefabOrigin = new CGPoint(0, 0);
        int pos = 0;
        // Joint anchors find their objects at object_id plus this offset in the entity array.
        // Example: with 10 entities already loaded, object_id 2 resolves to index 12.
        @global.MANAGER.entityManager().setLoadOffset(arrayOfEntities.count());
        if (entitiesPlist != null)
        {
            foreach (NSMutableDictionary object_ in entitiesPlist)
            {
                bool addToEntities = true;

                // pos counts every entry, including entries whose type fails to instantiate, so
                // pos 1 is always the file's first entry.
                pos++;
                // Get the proper type, but remove the "Editor" from the name
                string entityType = (string)object_.objectForKey("Type");        // entity data is in "Properties"
                System.Type objectType = NSClassFromString(GameUtils.ripPrefix(entityType, "Editor"));

                // An entry whose class cannot be created is logged and skipped.
                Entity newEntity = (Entity)((Entity)ObjectRTTID.alloc(objectType)).init();
                if (newEntity == null)
                {
                    @global.CCLOG("ERROR Object doesnt exist: %@!", GameUtils.ripPrefix(entityType, "Editor"));
                    continue;
                }

                // In prefab mode the first entry is the prefab root. Its origin comes from the
                // placeholder's position, and the offset becomes the last existing index: 10
                // entities give an offset of 9.
                if (operationType == OperationType.OPERATION_PREFAB && pos == 1)
                {
                    if (prefab != null)
                        newPrefabOrigin = prefab.Position;

                    int index = arrayOfEntities.count() - 1;
                    @global.MANAGER.entityManager().setLoadOffset(index);

                    rootEntityForPrefab = (PhysicsEntity)newEntity;
                }
                // Now loop the properies!
                NSMutableDictionary objectProperties = (NSMutableDictionary)object_.objectForKey("Properties");
                var enumerator = objectProperties.keyEnumerator();
                while ((name = (string)enumerator.nextObject()) != null)
                {
                    object value = objectProperties.objectForKey(name);
                    // Prefab positions are shifted by the origin and packed back into an array, so
                    // setProperty receives them in the usual shape. Example: a saved (5,3) with
                    // origin (100,50) becomes (105,53).
                    if (operationType == OperationType.OPERATION_PREFAB && name.isEqualToString("position"))
                    {
                        // Get the original position!
                        float x1 = CocosExtensions.objectAtIndex(value, 0).floatValue();
                        float x2 = CocosExtensions.objectAtIndex(value, 1).floatValue();

                        // Add new position
                        CGPoint newPos = NSObject.ccpAdd(newPrefabOrigin, new CGPoint(x1, x2));
                        value = NSArray.arrayWithObjects(NSNumber.numberWithFloat(newPos.x), NSNumber.numberWithFloat(newPos.y), null);
                    }

                    setProperty(name, value, newEntity);
                }

                if (newEntity is PhysicsObject)
                {
                    NSArray vertexList = (NSArray)object_.objectForKey("Vertexes");
                    if (vertexList != null)
                    {
                        foreach (NSMutableDictionary vertex in vertexList)
                        {
                            float x = vertex.objectForKey("x").floatValue();
                            float y = vertex.objectForKey("y").floatValue();

                            // newPrefabOrigin stays (0,0) outside prefab mode, so vertices keep
                            // their saved coordinates; "segments" is optional.
                            Vertex vINQUESTION = (Vertex)Vertex.VertexAt(NSObject.ccpAdd(newPrefabOrigin, new CGPoint(x, y)), (PhysicsObject)newEntity);
                            NSNumber segments = (NSNumber)vertex.objectForKey("segments");
                            if (segments != null)
                            {
                                vINQUESTION.Segments = ObjectExtensions.intValue(segments);
                            }

                            ((PhysicsObject)newEntity).addVertex(vINQUESTION);
                        }
                    }
                }
                else if (newEntity is PhysicsJoint)
                {
                    NSArray anchors = (NSArray)object_.objectForKey("Anchors");
                    int count = 0;
                    if (anchors != null)
                    {
                        foreach (NSMutableDictionary anchor in anchors)
                        {
                            float x = anchor.objectForKey("x").floatValue();
                            float y = anchor.objectForKey("y").floatValue();
                            // Positon offset
                            x += newPrefabOrigin.x;
                            y += newPrefabOrigin.y;

                            int object_id = ObjectExtensions.intValue(anchor.objectForKey("object_id"));
                            object object2_id = anchor.objectForKey("object2_id");
                            PhysicsJoint toJoint = (PhysicsJoint)newEntity;
                            PhysicsObject toObjA = null, toObjB = null;

                            // An object_id of -1 leaves the joint's object null.
                            if (object_id != -1)
                            {
                                toObjA = (PhysicsObject)arrayOfEntities.objectAtIndex(object_id + @global.MANAGER.entityManager().loadOffset());
                            }
                            
                            if (object2_id != null)
                            {
                                int object2_id_int = ObjectExtensions.intValue(object2_id);
                                if (object2_id_int != -1)
                                {
                                    toObjB = (PhysicsObject)arrayOfEntities.objectAtIndex(object2_id_int + @global.MANAGER.entityManager().loadOffset());
                                }
                            }

                            // The first anchor sets object A, object B (when object2_id is
                            // present) and anchor point A. The second anchor sets object B from
                            // its own object_id and anchor point B. Any further anchors are
                            // ignored.
                            switch (count)
                            {
                                case 0:
                                    toJoint.setPhysicsObjectA(toObjA);
                                    if (object2_id != null)
                                    {
                                        toJoint.setPhysicsObjectB(toObjB);
                                    }
                                    toJoint.setAnchorPointA(new CGPoint(x, y));
                                    count++;
                                    continue;
                                case 1:
                                    toJoint.setPhysicsObjectB(toObjA);
                                    toJoint.setAnchorPointB(new CGPoint(x, y));
                                    count++;
                                    continue;
                                default:
                                    count++;
                                    continue;
                            }
                        }
                    }
                }
                else if (operationType != OperationType.OPERATION_PREFAB && ObjectRTTID.isKindOfClass(newEntity, typeof(PhysicsEntity)))
                {
                    PhysicsEntity newPE = (PhysicsEntity)newEntity;

                    if (newPE.isPrefab())
                    {
                        // We don't want prefabs to be added to the level directly
                        addToEntities = false;
                    }
                }

                if (addToEntities)
                {
                    // The prefab root is loaded separately
                    if (operationType != OperationType.OPERATION_PREFAB || !ObjectRTTID.isKindOfClass(newEntity, typeof(PhysicsEntity)))
                    {
                        entitesAddList.addObject(newEntity);
                    }
                }
            }
        }

        // We find any objects that hold references for other objects, like set camFocus to an object by name
        // or in this case since we're prefab, camFocus to be objectAtIndex:0
        @global.MANAGER.entityManager().solveReferenceProperties();

        // Clearing after solving keeps this file's references from being resolved again by the
        // next load.
        @global.MANAGER.entityManager().clearReferenceProperties();

        // Delay-load new entities
        if (entitesAddList != null)
            foreach (Entity one_entity in entitesAddList)
            {
                // loadEntity runs only after references are resolved, so each entity loads with
                // its references in place.
                one_entity.loadEntity();
            }

        if (rootEntityForPrefab != null)
        {
            rootEntityForPrefab.loadEntity();
        }

        if (prefab != null && rootEntityForPrefab != null && operationType == OperationType.OPERATION_PREFAB)
        {
            // Save off prefab name
            rootEntityForPrefab.PrefabName = NSString.lastPathComponent(fullpath).stringByDeletingPathExtension();

            rootEntityForPrefab.Z = prefab.Z;
            rootEntityForPrefab.Tag = prefab.Tag;
            rootEntityForPrefab.Position = prefab.Position;
            rootEntityForPrefab.Rotation = prefab.Rotation;
            rootEntityForPrefab.Scale = prefab.Scale;
            rootEntityForPrefab.copyRelevantProperties(prefab);

            @global.MANAGER.entityManager().removeEntity(prefab);

            return rootEntityForPrefab;
        }
        else
        {
            // Only scene loads pass the whole file dictionary to loadLevelInfo; the other paths
            // return null.
            if ((operationType == OperationType.OPERATION_SCENE))
                @global.MANAGER.gameClass().loadLevelInfo((NSMutableDictionary)fileDictionary, NSString.lastPathComponent(fullpath));
        }

        return null;
    }

    public static Entity loadPrefabFrom(string fullpath, PhysicsEntity prefab)
    {
        Entity returnEntity;

        NSMutableArray preLoadEntities = @global.MANAGER.entityManager().getEntities();

        // The current entity list becomes the working list before the prefab loads into it.
        @global.MANAGER.entityManager().setWorkingEntities(preLoadEntities);

        returnEntity = loadEntitiesFrom(fullpath, OperationType.OPERATION_PREFAB, prefab);

        // Removing and then re-adding moves the loaded prefab root to the end of the entity list.
        preLoadEntities.removeObject(returnEntity);
        preLoadEntities.addObject(returnEntity);

        return returnEntity;
    }

    public static Entity loadWorldFrom(string fullpath)
    {
        // The live entity list is made the working list before the scene loads into it.
        @global.MANAGER.entityManager().setWorkingEntities(@global.MANAGER.entityManager().getEntities());

        Entity returnEntity = loadEntitiesFrom(fullpath, OperationType.OPERATION_SCENE, null);

        // The loop runs over a copy, so it is unaffected if loading changes the manager's prefab
        // list.
        NSMutableArray prefabList = NSMutableArray.arrayWithArray(@global.MANAGER.entityManager().prefabsList());
        if (prefabList != null)
            foreach (PhysicsEntity lvlPrefabObject in prefabList)
            {
                if (lvlPrefabObject.isPrefab())
                {
                    @global.CCLOG("Processing prefab: %@...", lvlPrefabObject.Name);

                    // Load it
                    string prefabLoadPath = @global.MANAGER.resourceManager().fullPathForPrefab(lvlPrefabObject.PrefabName);
                    // When no path is found, the placeholder stays in place and an error is shown.
                    if (prefabLoadPath != null)
                    {
                        loadPrefabFrom(prefabLoadPath, lvlPrefabObject);
                    }
                    else
                    {

                        @global.CCLOG("Could not find prefab path for prefab '%@'", lvlPrefabObject.PrefabName);
                        displayError(NSString.stringWithFormat("Prefab '%@' not found\n", lvlPrefabObject.PrefabName));
                    }

                    @global.CCLOG("Done.");
                }
            }

        // The camera reference is resolved only after all prefabs are in, then levelLoaded
        // receives the file name.
        @global.MANAGER.entityManager().resolveCameraReference();

        @global.MANAGER.levelLoaded(NSString.lastPathComponent(fullpath));

        @global.CCLOG("All Done.");

        return returnEntity;
    }
}
