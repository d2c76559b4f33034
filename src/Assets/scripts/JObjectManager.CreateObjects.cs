/*
 * Builds the game's level objects and the particle effects tied to them. Each CR creator
 * multiplies a grid column and row by Dfn.SQUARE_SIZE and forwards to its XY twin. The XY creator
 * hands the object to CreateObject together with the list that should own it, and stagnant
 * above-ground objects are also filed into per-kind lists. Particle effects go through three
 * AddParticleSystem overloads that reduce an object to a rectangle, and then to a point and a
 * direction. Every instance lives in parallel game-object and ParticleSystem lists that the
 * destroy methods must keep in step, and fan wind systems also sit in a second pair of lists
 * indexed like m_pFanObjectList.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;


/*--------------------------------------------------------------------------------------------------
    
    JObjectManager class
    
    Purpose:

    This class specifies an object manager.

    Chronology:

    Created on 9/3/2012.
    
--------------------------------------------------------------------------------------------------*/

public partial class JObjectManager 
{
/*--------------------------------------------------------------------------------------------------
    
    Public
    
--------------------------------------------------------------------------------------------------*/

/*--------------------------------------------------------------------------------------------------
    
    Methods
    
--------------------------------------------------------------------------------------------------*/

/*--------------------------------------------------------------------------------------------------

    CreateAboveGroundStagnantObjectXY()
    
    Purpose:

    Create an above-ground stagnant object.

    Chronology:
    
    Created on 3/20/13.
    
--------------------------------------------------------------------------------------------------*/

public void CreateAboveGroundStagnantObjectXY(
    ObjType objectType,
    int frameSetIndex,
    int x,
    int y,
    int xSpeed,
    int ySpeed,
    int id,
    int groupId,
    int flags)
    {
    // The new object ends up at the end of m_pAboveGroundStagnantObjectList, so every step below
    // reaches it through LastObject(). The id, groupId and flags are passed straight through,
    // unlike the moving-object creators, which zero some of them.
    CreateObject(
        false,
        m_pAboveGroundStagnantObjectList,
        objectType,
        frameSetIndex,
        x,
        y,
        xSpeed,
        ySpeed,
        null,
        id,
        groupId,
        flags,
        0,
        0,
        0,
        0,
        0,    
        false);
        
    // Registers the new object in the stagnant object map (true sets rather than clears) before it
    // is filed into any per-kind list.
    SetOrClearStagnantObjectMap(m_pAboveGroundStagnantObjectList.LastObject(), true);
    
    // The else-if chain files each type into at most one extra list. Types that match no branch
    // stay only in the above-ground stagnant list and the map.
    if (IsGateObject(objectType))
        {
        m_pGateObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
        }
    else if (objectType == ObjType.FAN_OBJECT)
        {
        JObject obj = m_pAboveGroundStagnantObjectList.LastObject();
        
        m_pFanObjectList.Add(obj);
        // The fan's id is overwritten with its index in m_pFanObjectList, whatever id was passed
        // in, so the first fan gets 0 and the second gets 1. SetFanParticleSystem then uses that
        // same index to find or build the fan's wind effect.
        obj.SetId(m_pFanObjectList.Count - 1);
        
        // If no fan system exists yet at this index, SetFanParticleSystem creates one. If a system
        // from earlier already sits at the index, it is reused and moved to this fan.
        SetFanParticleSystem(m_pFanObjectList.Count - 1);
        }
    else if (objectType == ObjType.STAGNANT_GOAL_OBJECT)
        {
        m_pStagnantGoalObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
        }
    else if (IsOneWayDoorObject(objectType))
        {
        m_pOneWayDoorObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
        }
    else if (IsTwoWayDoorObject(objectType))
        {
        m_pTwoWayDoorObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
        }
    else if (objectType == ObjType.WEDGE_OBJECT)
        {
        m_pWedgeObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
        }
    else if (objectType == ObjType.SPIKE_OBJECT)
        {
        // Spikes join the animated stagnant list rather than a list of their own.
        m_pAnimStagnantObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
        }
    else if (objectType == ObjType.ABOVE_GROUND_TUNNEL_OBJECT)
        {
        m_pTunnelObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
        }
    else if (objectType == ObjType.INVISIBLE_SYNC_TILE_OBJECT)
        {
        m_pSyncTileObjectList.Add(m_pAboveGroundStagnantObjectList.LastObject());
        
        // The object's Id() is used as an index into m_pSyncTileInfo, so the list is first grown
        // to Id() + 1 entries. Example: with 2 entries and an id of 4, entries 2, 3 and 4 are
        // added, and then entry 4's count goes from 0 to 1.
        if (m_pSyncTileObjectList.LastObject().Id() >= m_pSyncTileInfo.Count)
            {
            for (int i = m_pSyncTileInfo.Count; i <= m_pSyncTileObjectList.LastObject().Id(); i++)
                {    
                SyncTileInfo sti = new SyncTileInfo();
            
                m_pSyncTileInfo.Add(sti);
                }
            }
            
        // Tiles that share an id bump the same entry, so three tiles with id 1 leave
        // m_nNumSyncTiles at 3 in entry 1.
        m_pSyncTileInfo[m_pSyncTileObjectList.LastObject().Id()].m_nNumSyncTiles++;
        }
    }

/*--------------------------------------------------------------------------------------------------

    CreateMonsterObject()
    
    Purpose:

    Create a monster object.

    Chronology:
    
    Created on 9/14/2012.
    
--------------------------------------------------------------------------------------------------*/

public void CreateMonsterObjectCR(
    ObjType objectType,
    int col,
    int row,
    int xSpeed,
    int ySpeed)
    {
    // Grid to position conversion: column 3, row 2 becomes x = 3 * Dfn.SQUARE_SIZE and y = 2 *
    // Dfn.SQUARE_SIZE. Every CR method in this file converts the same way.
    CreateMonsterObjectXY(
        objectType, 
        col * Dfn.SQUARE_SIZE,
        row * Dfn.SQUARE_SIZE,
        xSpeed, 
        ySpeed);
    }

public void CreateMonsterObjectXY(
    ObjType objectType,
    int x,
    int y,
    int xSpeed,
    int ySpeed)
    {
    // Monsters are the only objects in this file created with true as the first argument. They
    // always start at frame set index 0, with id, group, flags and collision settings zeroed.
    CreateObject(
        true,
        m_pMonsterObjectList,
        objectType,
        0,
        x,
        y,
        xSpeed,
        ySpeed,
        null,
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        false);
    }

/*--------------------------------------------------------------------------------------------------
    
    CreateBelowGroundMovingObject()
    
    Purpose:

    Create a below ground moving object.

    Parameters:

    objectType -> Object Type.
    frameSetIndex -> Starting frame set index.
    col -> Column.
    row -> Row.

    Chronology:

    Created on 9/21/2012.
    
--------------------------------------------------------------------------------------------------*/

public void CreateBelowGroundMovingObjectCR(
    ObjType objectType,
    int frameSetIndex,
    int col,
    int row,
    int xSpeed,
    int ySpeed,
    int collisionStopDuration,
    int collisionDirOrder)
    {
    // Only the position is converted; the frame set index and collision settings pass through
    // unchanged.
    CreateBelowGroundMovingObjectXY(
        objectType, 
        frameSetIndex,
        col * Dfn.SQUARE_SIZE,
        row * Dfn.SQUARE_SIZE,
        xSpeed, 
        ySpeed,
        collisionStopDuration,
        collisionDirOrder);
    }

public void CreateBelowGroundMovingObjectXY(
    ObjType objectType,
    int frameSetIndex,
    int x,
    int y,
    int xSpeed,
    int ySpeed,
    int collisionStopDuration,
    int collisionDirOrder)
    {
    // The id slot receives the list's count before the object is added, so below-ground moving
    // objects are numbered 0, 1, 2 in creation order.
    CreateObject(
        false,
        m_pBelowGroundMovingObjectList,
        objectType,
        frameSetIndex,
        x,
        y,
        xSpeed,
        ySpeed,
        null,
        m_pBelowGroundMovingObjectList.Count,
        0,
        0,
        collisionStopDuration,
        collisionDirOrder,
        0,
        0,
        0,
        false);
    }

/*--------------------------------------------------------------------------------------------------
    
    CreateAboveGroundMovingObject()
    
    Purpose:

    Create an above ground moving object.

    Parameters:

    objectType -> Object Type.
    frameSetIndex -> Starting frame set index.
    col -> Column.
    row -> Row.

    Chronology:

    Created on 9/14/2012.
    
--------------------------------------------------------------------------------------------------*/

public void CreateAboveGroundMovingObjectCR(
    ObjType objectType,
    int frameSetIndex,
    int col,
    int row,
    int xSpeed,
    int ySpeed,
    int groupId,
    int flags,
    int collisionStopDuration,
    int collisionDirOrder)
    {
    // Group id and flags pass through unchanged to the XY form.
    CreateAboveGroundMovingObjectXY(
        objectType, 
        frameSetIndex,
        col * Dfn.SQUARE_SIZE,
        row * Dfn.SQUARE_SIZE,
        xSpeed, 
        ySpeed,
        groupId,
        flags,
        collisionStopDuration,
        collisionDirOrder);
    }

public void CreateAboveGroundMovingObjectXY(
    ObjType objectType,
    int frameSetIndex,
    int x,
    int y,
    int xSpeed,
    int ySpeed,
    int groupId,
    int flags,
    int collisionStopDuration,
    int collisionDirOrder)
    {
    // Above-ground moving objects carry a group id and flags but always get id 0. Collision stop
    // duration and direction order go in the same slots as for below-ground moving objects.
    CreateObject(
        false,
        m_pAboveGroundMovingObjectList,
        objectType,
        frameSetIndex,
        x,
        y,
        xSpeed,
        ySpeed,
        null,
        0,
        groupId,
        flags,
        collisionStopDuration,
        collisionDirOrder,
        0,
        0,
        0,
        false);
    }

/*--------------------------------------------------------------------------------------------------
    
    CreateMovingGoalObject()
    
    Purpose:

    Create a moving goal object.

    Parameters:

    objectType -> Object Type.
    frameSetIndex -> Starting frame set index.
    col -> Column.
    row -> Row.

    Chronology:

    Created on 9/18/2014.
    
--------------------------------------------------------------------------------------------------*/

public void CreateMovingGoalObjectCR(
    ObjType objectType,
    int frameSetIndex,
    int col,
    int row,
    int xSpeed,
    int ySpeed,
    int collisionStopDuration,
    int collisionDirOrder)
    {
    CreateMovingGoalObjectXY(
        objectType,
        frameSetIndex,
        col * Dfn.SQUARE_SIZE,
        row * Dfn.SQUARE_SIZE,
        xSpeed, 
        ySpeed,
        collisionStopDuration,
        collisionDirOrder);
    }

public void CreateMovingGoalObjectXY(
    ObjType objectType,
    int frameSetIndex,
    int x,
    int y,
    int xSpeed,
    int ySpeed,
    int collisionStopDuration,
    int collisionDirOrder)
    {
    // Moving goals get no id, group or flags, only the collision settings. They land in
    // m_pMovingGoalObjectList, which CreateSpareObjects counts when sizing the spare goal
    // indicators.
    CreateObject(
        false,
        m_pMovingGoalObjectList,
        objectType,
        frameSetIndex,
        x,
        y,
        xSpeed,
        ySpeed,
        null,    
        0,
        0,
        0,
        collisionStopDuration,
        collisionDirOrder,
        0,
        0,
        0,   
        false);
    }

/*--------------------------------------------------------------------------------------------------
    
    CreatePlayerObject()
    
    Purpose:

    Create the player object.

    Parameters:

    objectType -> Object Type.
    col -> Column.
    row -> Row.

    Chronology:

    Created on 9/29/2011.
    
--------------------------------------------------------------------------------------------------*/

public void CreatePlayerObjectCR(
    ObjType objectType,
    int col,
    int row,
    int xSpeed,
    int ySpeed)
    {
    // Same grid conversion as the other CR creators; speeds pass through unchanged.
    CreatePlayerObjectXY(
        objectType, 
        col * Dfn.SQUARE_SIZE,
        row * Dfn.SQUARE_SIZE,
        xSpeed, 
        ySpeed);
    }

/// <summary>
/// Picks a collision effect by what was hit. A null collide uses the generic effect, bushes 1 to 3
/// share the first hedge effect with hedge 1, hedges 2 and 3 get their own, and everything else
/// falls back to the generic effect. Every variant is directional with alignment 1, so it sits half
/// a square along obj's direction.
/// </summary>
public void SetCollisionParticleSystem(JObject obj, JObject collide)
    {
    if (collide == null)
        {
        AddParticleSystem("objects/CollisionParticleSystem", obj, true, 1);
        }
    else
        {
        switch (collide.m_eObjectType)
            {
            case ObjType.BUSH_1_OBJECT:
            case ObjType.BUSH_2_OBJECT:
            case ObjType.BUSH_3_OBJECT:
            case ObjType.HEDGE_1_OBJECT:
                AddParticleSystem("objects/CollisionHedge1ParticleSystem", obj, true, 1);
                break;
            case ObjType.HEDGE_2_OBJECT:
                AddParticleSystem("objects/CollisionHedge2ParticleSystem", obj, true, 1);
                break;
            case ObjType.HEDGE_3_OBJECT:
                AddParticleSystem("objects/CollisionHedge3ParticleSystem", obj, true, 1);
                break;
            default:
                AddParticleSystem("objects/CollisionParticleSystem", obj, true, 1);
                break;
            }
        }
    }

/// <summary>
/// Directional with alignment 1, so the effect is shifted half a square along the object's
/// direction.
/// </summary>
public void SetAboveGroundTunnelParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/AboveGroundTunnelParticleSystem", obj, true, 1);
    }

/// <summary>
/// Non-directional, so the effect is centered on the object's draw rectangle and keeps the prefab's
/// own rotation.
/// </summary>
public void SetBelowGroundTunnelParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/BelowGroundTunnelParticleSystem", obj, false, 0);
    }

/// <summary>
/// The coin, fruit, kill and wedge effects below all use this centered, undirected form.
/// </summary>
public void SetCoinParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/CoinParticleSystem", obj, false, 0);
    }

public void SetEatFruit1ParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/EatFruit1ParticleSystem", obj, false, 0);
    }

public void SetEatFruit2ParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/EatFruit2ParticleSystem", obj, false, 0);
    }

public void SetEatFruit3ParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/EatFruit3ParticleSystem", obj, false, 0);
    }

/// <summary>
/// There is no object here, so the rectangle overload places the effect at the rectangle's center.
/// m_beatLevelParticleSystemCreated is then set to record that the effect exists.
/// </summary>
public void SetBeatLevelParticleSystem(AARect rect)
    {
    AddParticleSystem("objects/BeatLevelParticleSystem", false, rect);
    
    m_beatLevelParticleSystemCreated = true;
    }

public void SetKillScorpionParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/KillScorpionParticleSystem", obj, false, 0);
    }

public void SetKillSnakeParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/KillSnakeParticleSystem", obj, false, 0);
    }

public void SetWedgeParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/WedgeParticleSystem", obj, false, 0);
    }

public void SetStickyParticleSystem(JObject obj)
    {
    // Directional with alignment 1, like the collision effects.
    AddParticleSystem("objects/StickyParticleSystem", obj, true, 1);
    }

public void SetAlignerParticleSystem(JObject obj)
    {
    // Directional but with the default alignment of 0, so the effect is turned to the object's
    // direction yet stays centered.
    AddParticleSystem("objects/AlignerParticleSystem", obj, true);
    }

public void SetWaterOrLavaSplashParticleSystem(JObject obj)
    {
    // M2 flag 2 selects the water splash, placed at the center offset by +22 in y with no
    // direction. Without the flag, the lava splash sits at the center.
    if (obj.IsM2FlagSet(2))
        {
        AddParticleSystem("objects/WaterSplashParticleSystem", obj, false, 0, 0, 22);
        }
    else
        {
        AddParticleSystem("objects/LavaSplashParticleSystem", obj, false);
        }
    }

public void SetCanyonSplatParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/CanyonSplatParticleSystem", obj, false);
    }

/// <summary>
/// The exploding effects below all use the non-directional, centered form.
/// </summary>
public void SetExplodingBombParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingBombParticleSystem", obj, false);
    }

public void SetExplodingRock1ParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingRock1ParticleSystem", obj, false);
    }

public void SetExplodingRock2ParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingRock2ParticleSystem", obj, false);
    }

public void SetExplodingRock3ParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingRock3ParticleSystem", obj, false);
    }

public void SetExplodingLaserShooterParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingLaserShooterParticleSystem", obj, false);
    }

public void SetExplodingRocketShooterParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingRocketShooterParticleSystem", obj, false);
    }

public void SetExplodingFanParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingFanParticleSystem", obj, false);
    }

public void SetExplodingSpikeParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingSpikeParticleSystem", obj, false);
    }

public void SetExplodingRocketParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingRocketParticleSystem", obj, false);
    }

public void SetExplodingLaserParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/ExplodingLaserParticleSystem", obj, false);
    }

/// <summary>
/// Works out where a fan's wind effect starts, which way it blows, and the coordinate past which
/// its particles are dropped. All three come from the path rectangle in the fan's FanInfo, with one
/// case per frame set index.
/// </summary>
public void GetFanParticleSystemInfo(JObject fan, out float x, out float y, out int xDir, out int yDir, out float threshold)
    {
    // Throws InvalidCastException if the fan's m_pCI does not hold a FanInfo.
    FanInfo fi = (FanInfo) fan.m_pCI;
    
    x = fi.m_sPathRect.x;
    y = fi.m_sPathRect.y;
    
    // These defaults hold when the frame set index is outside 0 to 3: no direction, threshold 0,
    // and a start point at the path rectangle's origin.
    xDir = 0;
    yDir = 0;
    
    threshold = 0.0f;
    
    int frameSetIndex = fan.m_nFrameSetIndex;
    
    if (fan.IsFlagSet(BELOW_GROUND_TUNNEL_OBJECT_CM))
        {
        // For fans with the BELOW_GROUND_TUNNEL_OBJECT_CM flag set, each pair of indices swaps,
        // which reverses the direction: 0 becomes 1, 1 becomes 0, 2 becomes 3 and 3 becomes 2.
        frameSetIndex += 1 - 2 * (frameSetIndex % 2);
        }
    
    switch (frameSetIndex)
        {
        // Down
        case 0:
            // Starts at the horizontal middle of the rectangle's last row and moves toward smaller
            // y. Particles are dropped once they pass rect.y minus the
            // BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM offset.
            yDir = -1;
            x += fi.m_sPathRect.dx / 2.0f;
            y += fi.m_sPathRect.dy - 1;
            
            threshold = fi.m_sPathRect.y - BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
            break;
        // Up
        case 1:
            // Starts the same offset before rect.y and moves toward larger y. The cut-off is the
            // far edge, y + dy.
            yDir = 1;
            x += fi.m_sPathRect.dx / 2.0f;
            y -= BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
            
            threshold = fi.m_sPathRect.y + fi.m_sPathRect.dy;
            break;
        // Left
        case 2:
            // Starts past the right edge by the offset, at mid height shifted by the offset, and
            // moves toward smaller x. Particles die 8 units before rect.x.
            xDir = -1;
            x += fi.m_sPathRect.dx - 1 + BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
            y += fi.m_sPathRect.dy / 2.0f + -BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
            
            threshold = fi.m_sPathRect.x - 8;
            break;
        // Right
        case 3:
            // Example: a path rectangle at x 100, y 50, sized 64 by 32, starts at x = 100 minus
            // the offset and y = 66 minus the offset. Its threshold is 100 + 64 + 8 = 172.
            xDir = 1;
            x -= BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
            y += fi.m_sPathRect.dy / 2.0f + -BELOW_GROUND_STAGNANT_NON_OBSTACLE_OBJECT_CM;
            
            threshold = fi.m_sPathRect.x + fi.m_sPathRect.dx + 8;
            break;
        }
    }

/// <summary>
/// Places, starts or stops a fan's wind effect and then prunes its live particles. It is called
/// with the fan's index in m_pFanObjectList and relies on m_fanParticleSystemGameObjects and
/// m_fanParticleSystems using that same index.
/// </summary>
public void SetFanParticleSystem(int fanIndex)
    {
    float x,
        y,
        threshold;
        
    int xDir,
        yDir;
    
    JObject fan = m_pFanObjectList[fanIndex];

    GetFanParticleSystemInfo(fan, out x, out y, out xDir, out yDir, out threshold);

    GameObject particleSystemObject;
    ParticleSystem particleSystem;
    
    // An existing system at this index is only moved and re-rotated, so repeated calls for one fan
    // never build a second system.
    if (fanIndex < m_fanParticleSystemGameObjects.Count)
        {
        particleSystemObject = m_fanParticleSystemGameObjects[fanIndex];
        particleSystem = m_fanParticleSystems[fanIndex];
        
        SetParticleSystemLocAndDir(particleSystemObject, x, y, xDir, yDir);
        }
    else
        {
        // Created with play false, so the check below decides whether it starts. The new system is
        // appended at the end of the fan lists, so it lines up with fanIndex only when fanIndex
        // equals the previous count.
        AddParticleSystem("objects/FanWindParticleSystem", true, x, y, xDir, yDir, false);
            
        particleSystemObject = m_fanParticleSystemGameObjects[m_fanParticleSystemGameObjects.Count - 1];
        particleSystem = m_fanParticleSystems[m_fanParticleSystemGameObjects.Count - 1];
        }
        
    // A fan with STOPPED_OR_ROTATED_BY_SWITCH_OF set has its wind stopped and its particles
    // cleared at once; otherwise a stopped system is restarted. A system already in the matching
    // state is left alone.
    if (!particleSystem.isPlaying && !fan.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
        {
        particleSystem.Play();
        }
    else if (particleSystem.isPlaying && fan.IsFlagSet(JObject.STOPPED_OR_ROTATED_BY_SWITCH_OF))
        {
        particleSystem.Stop();
        particleSystem.Clear();
        }
        
    // After a Stop the system is no longer playing, so pruning runs only for fans that are
    // blowing.
    if (particleSystem.isPlaying)
        {
        // The live particles are copied out, edited in the array and written back with
        // SetParticles, since the Unity API works on copies.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
    
        particleSystem.GetParticles(particles);
    
        for (int i = 0; i < particleSystem.particleCount; i++)
            {
            Vector3 v = new Vector3(particles[i].position.x, particles[i].position.y, 0.0f);

            // Positions are converted into game coordinates so they can be compared with the
            // threshold from GetFanParticleSystemInfo.
            v = UnityUtils.ConvertUnityWorldToGameCamCanvas(v);

            // If too close to the stagnant wind object that it's a fan of or has gone past it, invalidate it so 
            // it will disappear.
            if ((xDir > 0 && v.x > threshold) ||
                (xDir < 0 && v.x < threshold) ||
                (yDir > 0 && v.y > threshold) ||
                (yDir < 0 && v.y < threshold))
                {
                // A negative remaining lifetime makes Unity remove the particle once the array is
                // written back.
                particles[i].lifetime = -1.0f;
                }
            else
                {
                // Reverse the particle's velocity if it is going in the opposite direction of the 
                // wind object it is a fan of.
                int particleXDirection = Dfn.DIR(particles[i].velocity.x);
                // The y sign is negated so that it is compared in the same sense as yDir, not in
                // Unity's world y.
                int particleYDirection = -Dfn.DIR(particles[i].velocity.y);

                // Both axes must be opposite. For a fan blowing right (xDir 1, yDir 0), a particle
                // is flipped only when its x direction is -1 and its y direction is 0.
                if (particleXDirection == -xDir && particleYDirection == -yDir)
                    {
                    particles[i].velocity = new Vector3(
                        particles[i].velocity.x * -1.0f,
                        particles[i].velocity.y * -1.0f,
                        particles[i].velocity.z);
                    }
                }
            }
        
        // Writes back every particle, including the ones given a negative lifetime.
        particleSystem.SetParticles(particles, particleSystem.particleCount);
        }
    }

public void SetFireLaserParticleSystem(JObject obj)
    {
    // Directional with alignment 1, so the firing effect appears half a square ahead along the
    // shot's direction.
    AddParticleSystem("objects/FireLaserParticleSystem", obj, true, 1);
    }

public void SetFireRocketParticleSystem(JObject obj)
    {
    AddParticleSystem("objects/FireRocketParticleSystem", obj, true, 1);
    }

/// <summary>
/// Turns an object into a center point and a direction. When directional is set, the direction is
/// the sign of the speeds in m_pM1I if present. Otherwise it comes from the frame set index modulo
/// 4, in the same order as GetFanParticleSystemInfo: 0 gives yDir -1, 1 gives yDir 1, 2 gives xDir
/// -1 and 3 gives xDir 1.
/// </summary>
public void AddParticleSystem(
    string prefabString,
    JObject obj,
    bool directional = false,
    int alignment = 0,
    int dx = 0,
    int dy = 0)
    {
    int xDir = 0;
    int yDir = 0;
    
    if (directional)
        {
        if (obj.m_pM1I != null)
            {
            xDir = Dfn.DIR((int) obj.m_pM1I.m_nXSpeed);
            yDir = Dfn.DIR((int) obj.m_pM1I.m_nYSpeed);
            }
        else
            {
            // Example: frame set index 6 gives 6 % 4 = 2, so xDir is -1. A negative index gives a
            // negative remainder in C#, matches no branch and leaves both directions at 0.
            if (obj.m_nFrameSetIndex % 4 == 0)
                {
                yDir = -1;
                }
            else if (obj.m_nFrameSetIndex % 4 == 1)
                {
                yDir = 1;
                }
            else if (obj.m_nFrameSetIndex % 4 == 2)
                {
                xDir = -1;
                }
            else if (obj.m_nFrameSetIndex % 4 == 3)
                {
                xDir = 1;
                }
            }
        }
        
    // The draw rectangle is the basis for the position. The fan test decides whether the system is
    // also tracked in the fan lists.
    AARect rect = obj.GetDrawRect(null, -1, -1.0f, 0, 0, false);

    AddParticleSystem(
        prefabString,
        obj != null && obj.m_eObjectType == ObjType.FAN_OBJECT,
        rect,
        xDir,
        yDir,
        alignment,
        dx,
        dy);
    }

public void AddParticleSystem(
    string prefabString,
    bool isFanObject,
    AARect rect,
    int xDir = 0,
    int yDir = 0,
    int alignment = 0,
    int dx = 0,
    int dy = 0)
    {
    // Moves away from the rectangle's center by alignment half-squares along the direction, then
    // adds the raw dx and dy. Example: alignment 1, xDir -1, yDir 0 moves x left by
    // Dfn.SQUARE_SIZE / 2 and leaves y at the center. Alignment 0 ignores the direction for
    // placement.
    float x = rect.RectGetCXF() + alignment * xDir * Dfn.SQUARE_SIZE / 2.0f + dx;
    float y = rect.RectGetCYF() + alignment * yDir * Dfn.SQUARE_SIZE / 2.0f + dy;

    AddParticleSystem(prefabString, isFanObject, x, y, xDir, yDir);
    }

/// <summary>
/// Moves the effect and turns it to face the direction. The checks run in a fixed order (xDir &lt;
/// 0, yDir &lt; 0, yDir &gt; 0, xDir &gt; 0), so a diagonal such as xDir 1, yDir -1 gets the 270
/// rotation. With both directions 0, the rotation is left as it was.
/// </summary>
public void SetParticleSystemLocAndDir(GameObject particleSystemObject, float x, float y, int xDir, int yDir)
    {    
    UnityUtils.SetNormalGameObjectPosition(particleSystemObject, x, y);
    
    if (xDir < 0)
        {
        particleSystemObject.transform.rotation = Quaternion.Euler(new Vector3(180.0f, 90.0f, 0.0f));
        }
    else if (yDir < 0)
        {
        particleSystemObject.transform.rotation = Quaternion.Euler(new Vector3(270.0f, 90.0f, 0.0f));
        }
    else if (yDir > 0)
        {
        particleSystemObject.transform.rotation = Quaternion.Euler(new Vector3(90.0f, 90.0f, 0.0f));
        }
    else if (xDir > 0)
        {
        particleSystemObject.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f));
        }
    }

/// <summary>
/// Loads the prefab from a Resources path and instantiates it. Resources.Load returns null for an
/// unknown path, which makes Instantiate throw. Every instance is appended to the general lists,
/// and fan instances also go into the fan lists, so a fan system appears in both.
/// </summary>
public void AddParticleSystem(
    string prefabString,
    bool isFanObject,
    float x,
    float y,
    int xDir,
    int yDir,
    bool play = true)
    {    
    GameObject particleSystemObject = (GameObject) GameObject.Instantiate(
        Resources.Load(prefabString));

    ParticleSystem particleSystem = particleSystemObject.GetComponent<ParticleSystem>();

    SetParticleSystemLocAndDir(
        particleSystemObject,
        x,
        y,
        xDir,
        yDir);
 
    // The two general lists are parallel: index i in both refers to the same system, which
    // DestroyParticleSystemAt depends on.
    m_particleSystemGameObjects.Add(particleSystemObject);
    m_particleSystems.Add(particleSystem);
    
    if (isFanObject)
        {
        m_fanParticleSystemGameObjects.Add(particleSystemObject);
        m_fanParticleSystems.Add(particleSystem);
        }
        
    // In this file, play is false only for new fan systems, whose start is then decided by
    // SetFanParticleSystem.
    if (play)
        {
        particleSystem.Play();
        }
    }

/// <summary>
/// Removes the entry at the same index from both general lists to keep them parallel, and later
/// entries shift down by one. Unity destroys the game object at the end of the frame. The fan lists
/// are not touched; DestroyFanParticleSystemAt handles those.
/// </summary>
public void DestroyParticleSystemAt(int i)
    {
    UnityEngine.GameObject.Destroy(m_particleSystemGameObjects[i]);
        
    m_particleSystemGameObjects.RemoveAt(i);
    m_particleSystems.RemoveAt(i);
    }

public void DestroyFanParticleSystemAt(int i)
    {
    // First find the particle system that that is also in the general particle system game object list and delete it.
    for (int j = 0; j < m_particleSystemGameObjects.Count; j++)
        {
        // Matches by reference, because a system's index in the fan lists differs from its index
        // in the general lists. The break stops at the first match, and the fan lists are trimmed
        // whether or not a match was found.
        if (m_particleSystemGameObjects[j] == m_fanParticleSystemGameObjects[i])
            {
            DestroyParticleSystemAt(j);
            
            break;
            }
        }
    
    m_fanParticleSystemGameObjects.RemoveAt(i);
    m_fanParticleSystems.RemoveAt(i);
    }

/// <summary>
/// Shakes the camera according to the player's motion, so m_pM1I must be present. Example with DIR
/// giving signs: moving right with no vertical speed gives yDir = -(1 - 0) = -1 and an argument of
/// -5; moving only in +y gives 1; equal signs on both axes give 0. The last argument is true
/// whenever the player has any horizontal speed.
/// </summary>
public void TriggerSafeHitCameraShake()
    {
    int yDir = 0;
    
    yDir = -(Dfn.DIR((int) m_pPlayerObject.m_pM1I.m_nXSpeed) - Dfn.DIR((int) m_pPlayerObject.m_pM1I.m_nYSpeed));
    
    m_cView.TriggerCameraShake(100, 5.0f * yDir, 10.0f, m_pPlayerObject.m_pM1I.m_nXSpeed != 0);
    }

public void TriggerBombExplodeCameraShake()
    {
    // Fixed parameters that depend on no object, unlike the safe-hit shake.
    m_cView.TriggerCameraShake(333, 10.0f, -1.0f, false);    
    }

/*--------------------------------------------------------------------------------------------------
    
    CreatePlayerObject()
    
    Purpose:

    Create the player object.

    Parameters:

    objectType -> Object type.
    x -> X position (photons).
    y -> Y position (photons).
    xSpeed -> X speed (cm/sec).
    ySpeed -> Y speed (cm/sec).

    Chronology:

    Created on 9/29/2011.
    
--------------------------------------------------------------------------------------------------*/
    
public void CreatePlayerObjectXY(
    ObjType objectType,
    int x,
    int y,
    int xSpeed,
    int ySpeed)
    {        
    // The player is built with the JObject constructor directly, not CreateObject, so it is held
    // only in m_pPlayerObject, and a second call replaces it.
    m_pPlayerObject = new JObject(
        objectType,
        0,
        x,
        y,
        xSpeed,
        ySpeed,
        null,
        this,
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        0);
        
    // The speed factor is zeroed first. The view and the sound manager are then handed the new
    // object, so both calls must follow its construction.
    m_pPlayerObject.SetSpeedFactor(0);
        
    m_cView.ResetWindowMotion(m_pPlayerObject.m_sBRect);
    
    m_pSoundMgr.SetPlayerObject(m_pPlayerObject);
    }

/*--------------------------------------------------------------------------------------------------
    
    IsMonsterObject()
    
    Purpose:

    Determine if an object type is a monster.

    Parameters:

    objectType -> Object type.

    Returns:

    True if monster, false otherwise.

    Chronology:

    Created on 9/14/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsMonsterObject(
    ObjType objectType)
    {
    // Only MONSTER_1 and MONSTER_2 count; every other type falls to default and returns false.
    bool res = false; 
    
    switch (objectType)
        {
        case ObjType.MONSTER_1_OBJECT:
        case ObjType.MONSTER_2_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    ObjectCanExplode()
    
    Purpose:

    Determine whether or not a type of object can explode.

    Parameters:

    objectType -> Object type.

    Returns:

    True if object can explode, false otherwise.

    Chronology:

    Created on 3/31/2014.
    
--------------------------------------------------------------------------------------------------*/

public bool ObjectCanExplode(
    ObjType objectType)
    {
    // Monsters, spikes, the three rocks, shooters and fans. All of these except the monsters have
    // a matching Exploding effect setter above.
    bool res = false; 
    
    switch (objectType)
        {
        case ObjType.MONSTER_1_OBJECT:
        case ObjType.MONSTER_2_OBJECT:
        case ObjType.SPIKE_OBJECT:
        case ObjType.ROCK_1_OBJECT:
        case ObjType.ROCK_2_OBJECT:
        case ObjType.ROCK_3_OBJECT:
        case ObjType.SHOOTER_OBJECT:
        case ObjType.FAN_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    ObjectExplodesBomb()
    
    Purpose:

    Determine whether or not a type of object explodes a bomb, if the bomb is hit.

    Parameters:

    objectType -> Object type.

    Returns:

    True if object explodes bomb, false otherwise.

    Chronology:

    Created on 5/4/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool ObjectExplodesBomb(
    ObjType objectType)
    {
    // Any type that can explode also sets off a bomb, so this test always agrees with
    // ObjectCanExplode.
    if (ObjectCanExplode(objectType))
        {
        return true;
        }
    
    return false; 
    }

/*--------------------------------------------------------------------------------------------------
    
    IsOneTimeUsePowerUp()
    
    Purpose:

    Determine if an object type is a power-up object, but not a player choice.

    Parameters:

    objectType -> Object type.

    Returns:

    True if spare power-up, false otherwise.

    Chronology:

    Created on 9/21/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsOneTimeUsePowerUp(
    ObjType objectType)
    {
    // Only the three points power-ups; every other type returns false.
    bool res = false; 
    
    switch (objectType)
        {
        case ObjType.S_POINTS_POWER_UP_OBJECT:
        case ObjType.M_POINTS_POWER_UP_OBJECT:
        case ObjType.L_POINTS_POWER_UP_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    IsRockObject()
    
    Purpose:

    Determine if an object type is a rock.

    Parameters:

    objectType -> Object type.

    Returns:

    True if rock, false otherwise.

    Chronology:

    Created on 9/22/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsRockObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        case ObjType.ROCK_1_OBJECT:
        case ObjType.ROCK_2_OBJECT:
        case ObjType.ROCK_3_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------

    IsHedgeObject()
    
    Purpose:

    Determine if an object type is a hedge.

    Parameters:

    objectType -> Object type.

    Returns:

    True if hedge, false otherwise.

    Chronology:

    Created on 4/13/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsHedgeObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        case ObjType.HEDGE_1_OBJECT:
        case ObjType.HEDGE_2_OBJECT:
        case ObjType.HEDGE_3_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------

    IsWallObject()
    
    Purpose:

    Determine if an object type is a wall.

    Parameters:

    objectType -> Object type.

    Returns:

    True if wall, false otherwise.

    Chronology:

    Created on 6/3/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsWallObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        case ObjType.WALL_1_OBJECT:
        case ObjType.WALL_2_OBJECT:
        case ObjType.WALL_3_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------

    IsHedgeOrWallObject()
    
    Purpose:

    Determine if an object type is a hedge or a wall.

    Parameters:

    objectType -> Object type.

    Returns:

    True if hedge or wall, false otherwise.

    Chronology:

    Created on 6/3/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsHedgeOrWallObject(
    ObjType objectType)
    {
    // True for any of the three hedges or the three walls.
    return(IsHedgeObject(objectType) || IsWallObject(objectType));
    }

/*--------------------------------------------------------------------------------------------------
    
    IsCactusObject()
    
    Purpose:

    Determine if an object type is a cactus.

    Parameters:

    objectType -> Object type.

    Returns:

    True if cactus, false otherwise.

    Chronology:

    Created on 10/24/2012.
    
--------------------------------------------------------------------------------------------------*/

private bool IsCactusObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        case ObjType.CACTUS_1_OBJECT:
        case ObjType.CACTUS_2_OBJECT:
        case ObjType.CACTUS_3_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    IsWaterOrLavaObject()
    
    Purpose:

    Determine if an object type is water or lava.

    Parameters:

    objectType -> Object type.

    Returns:

    True if water or lava, false otherwise.

    Chronology:

    Created on 6/9/2013.
    
--------------------------------------------------------------------------------------------------*/

private bool IsWaterOrLavaObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        // Only the large water and large lava types.
        case ObjType.LARGE_WATER_OBJECT:
        case ObjType.LARGE_LAVA_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    IsHoleObject()
    
    Purpose:

    Determine if an object type is a hole.

    Parameters:

    objectType -> Object type.

    Returns:

    True if hole, false otherwise.

    Chronology:

    Created on 5/12/2012.
    
--------------------------------------------------------------------------------------------------*/

private bool IsHoleObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        case ObjType.LARGE_HOLE_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    IsWaterOrLavaOrHoleObject()
    
    Purpose:

    Determine if an object type is water or lava or a hole.

    Parameters:

    objectType -> Object type.

    Returns:

    True if water or lava or hole, false otherwise.

    Chronology:

    Created on 3/4/2013.
    
--------------------------------------------------------------------------------------------------*/

private bool IsWaterOrLavaOrHoleObject(
    ObjType objectType)
    {
    // True for the large water, large lava and large hole types.
    return(IsWaterOrLavaObject(objectType) || IsHoleObject(objectType));
    }

/*--------------------------------------------------------------------------------------------------
    
    IsBulletObject()
    
    Purpose:

    Determine if an object type is a bullet.

    Parameters:

    objectType -> Object type.

    Returns:

    True if bullet, false otherwise.

    Chronology:

    Created on 10/24/2012.
    
--------------------------------------------------------------------------------------------------*/

private bool IsBulletObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        // CreateSpareObjects builds its spare projectiles as HORZ_BULLET_OBJECT, one of the two
        // types accepted here.
        case ObjType.HORZ_BULLET_OBJECT:
        case ObjType.VERT_BULLET_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    IsRocketObject()
    
    Purpose:

    Determine if an object type is a rocket.

    Parameters:

    objectType -> Object type.

    Returns:

    True if rocket, false otherwise.

    Chronology:

    Created on 3/4/2013.
    
--------------------------------------------------------------------------------------------------*/

private bool IsRocketObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        // Only the horizontal and vertical rockets; EXPLODING_ROCKET_OBJECT is not included.
        case ObjType.HORZ_ROCKET_OBJECT:
        case ObjType.VERT_ROCKET_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    IsOneWayDoorObject()
    
    Purpose:

    Determine if an object type is a one-way door.

    Parameters:

    objectType -> Object type.

    Returns:

    True if one way door, false otherwise.

    Chronology:

    Created on 10/17/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsOneWayDoorObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        // Four door colors; CreateAboveGroundStagnantObjectXY uses this to file one-way doors.
        case ObjType.ONE_WAY_DOOR_YELLOW_OBJECT:
        case ObjType.ONE_WAY_DOOR_BLUE_OBJECT:
        case ObjType.ONE_WAY_DOOR_RED_OBJECT:
        case ObjType.ONE_WAY_DOOR_GREEN_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------

    IsTwoWayDoorObject()

    Purpose:
    
    Determine if object type is a two-way door.
    
    Parameters:
    
    objectType -> Object type.
    
    Returns:
    
    True if two way door, false otherwise.
    
    Chronology:
    
    Created on 10/17/2012.

--------------------------------------------------------------------------------------------------*/

public bool IsTwoWayDoorObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        // The four two-way colors, which are kept apart from the one-way ones when stagnant
        // objects are filed.
        case ObjType.TWO_WAY_DOOR_YELLOW_OBJECT:
        case ObjType.TWO_WAY_DOOR_BLUE_OBJECT:
        case ObjType.TWO_WAY_DOOR_RED_OBJECT:
        case ObjType.TWO_WAY_DOOR_GREEN_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    IsGateObject()
    
    Purpose:

    Determine if an object type is a gate.

    Parameters:

    objectType -> Object type.

    Returns:

    True if gate, false otherwise.

    Chronology:

    Created on 10/17/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsGateObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        // Gray and black gates; this is the first test in the stagnant filing chain.
        case ObjType.GATE_GRAY_OBJECT:
        case ObjType.GATE_BLACK_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------
    
    IsSwitchObject()
    
    Purpose:

    Determine if an object type is a switch.

    Parameters:

    objectType -> Object type.

    Returns:

    True if switch, false otherwise.

    Chronology:

    Created on 5/8/2012.
    
--------------------------------------------------------------------------------------------------*/

public bool IsSwitchObject(
    ObjType objectType)
    {
    bool res = false; 
    
    switch (objectType)
        {
        // All seven switch colors.
        case ObjType.SWITCH_BLACK_OBJECT:
        case ObjType.SWITCH_BLUE_OBJECT:
        case ObjType.SWITCH_GRAY_OBJECT:
        case ObjType.SWITCH_GREEN_OBJECT:
        case ObjType.SWITCH_PURPLE_OBJECT:
        case ObjType.SWITCH_RED_OBJECT:
        case ObjType.SWITCH_YELLOW_OBJECT:
            res = true;
            break;
            
        default:
            break;
        }
        
    return res;        
    }

/*--------------------------------------------------------------------------------------------------

    GetPlayerHealthState()

    Purpose:
    
    Return state of player.
    
    Parameters:
    
    none
    
    Returns:
    
    player's current state
    
    Chronology:
    
    Created on 1/10/2013.

--------------------------------------------------------------------------------------------------*/    

private int GetPlayerHealthState()
    {
    // Throws InvalidCastException if the player's m_pCI holds another info type, and
    // NullReferenceException if m_pPlayerObject or its m_pCI is null.
    return(((HealthStateInfo) m_pPlayerObject.m_pCI).m_eHealthState);
    }

/*--------------------------------------------------------------------------------------------------
    
    CreatePowerUpObject()
    
    Purpose:

    Create a powerUp object.

    Parameters:

    objectType -> Object type.
    col -> Column.
    row -> Row.
    immortal -> True if immortal, false otherwise.

    Chronology:

    Created on 9/21/2012.
    
--------------------------------------------------------------------------------------------------*/

public void CreatePowerUpObjectCR(
    ObjType objectType,
    int col,
    int row,
    bool immortal)
    {
    // Same grid conversion; immortal passes through untouched.
    CreatePowerUpObjectXY(
        objectType, 
        col * Dfn.SQUARE_SIZE,
        row * Dfn.SQUARE_SIZE,
        immortal);
    }

public void CreatePowerUpObjectXY(
    ObjType objectType,
    int x,
    int y,
    bool immortal)
    {
    // Power-ups never move: frame set index, speeds, id, group and flags are all 0.
    CreateObject(
        false,
        m_pPowerUpObjectList,
        objectType,
        0,
        x,
        y,
        0,
        0,
        null,
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        0,    
        false);
                
    // For immortal power-ups, L flag 1 is cleared on the new object, which is the last one in
    // m_pPowerUpObjectList.
    if (immortal)
        {
        m_pPowerUpObjectList.LastObject().ClearLFlag(1);
        }
    }

/*--------------------------------------------------------------------------------------------------
    
    AddPowerUpChoices()
    
    Purpose:

    Add powerup choice(s).

    Parameters:

    powerUpType -> power-up type to add
    quantity -> quantity to add

    Chronology:

    Created on 9/21/2012.
    
--------------------------------------------------------------------------------------------------*/

public void AddPowerUpChoices(
    ObjType powerUpType,
    int quantity)
    {
    // Only the first three slots are searched, in order. The first slot that already holds the
    // type or is empty takes the whole quantity, and the loop stops. Example: with slots B:2,
    // empty, A:1, adding A x3 puts A:3 in slot 1 rather than slot 2, because the empty slot comes
    // first. If all three slots hold other types, nothing changes, not even m_nNumPowerUpChoices.
    for (int i = 0; i < 3; i++)
        {
        if (m_pPowerUpChoices[i].m_eType == powerUpType || 
            m_pPowerUpChoices[i].m_eType == ObjType._NO_OBJECT)
            {
            m_pPowerUpChoices[i].m_eType = powerUpType;
            m_pPowerUpChoices[i].m_nCount += quantity;
            // The running total grows by the same quantity, so it matches the sum of the counts
            // added through this method.
            m_nNumPowerUpChoices += quantity;
            
            break;
            }
        }
    }

/*--------------------------------------------------------------------------------------------------                  

    ReplacePowerUpChoices()

    Purpose:
    
    Replace power-up choice(s).
    
    Parameters:

    oldPowerUpType -> old power-up type to replace
    newPowerUpType -> new power-up type to add
    quantity -> quantity to add
    
    Chronology:

    Created on 1/12/2013.

--------------------------------------------------------------------------------------------------*/

private void ReplacePowerUpChoices(
    ObjType oldPowerUpType,
    ObjType newPowerUpType,
    int quantity)
    {
    // Walks four slots, taking quantity from every slot holding the old type and adding it to
    // every slot holding the new type. m_nNumPowerUpChoices is not changed, and a slot's type
    // stays as it is even if its count reaches 0 or below. If the two types are equal, only the
    // subtraction runs.
    for (int i = 0; i < 4; i++)
        {
        if (m_pPowerUpChoices[i].m_eType == oldPowerUpType)
            {
            m_pPowerUpChoices[i].m_nCount -= quantity;
            }
        else if (m_pPowerUpChoices[i].m_eType == newPowerUpType)
            {
            m_pPowerUpChoices[i].m_nCount += quantity;
            }
        }
    }

/*--------------------------------------------------------------------------------------------------
    
    CreateBelowGroundSpecialObject()
    
    Purpose:

    Create a below-ground special object.

    Chronology:

    Created on 11/7/2013.
    
--------------------------------------------------------------------------------------------------*/

private void CreateBelowGroundSpecialObjectCR(
    ObjType objectType,
    int frameSetIndex,
    int col,
    int row,
    int xSpeed,
    int ySpeed,
    int parm1)
    {
    // Same grid conversion; parm1 passes through unchanged.
    CreateBelowGroundSpecialObjectXY(
        objectType,
        frameSetIndex,
        col * Dfn.SQUARE_SIZE,
        row * Dfn.SQUARE_SIZE,
        xSpeed,
        ySpeed,
        parm1); 
    }

private void CreateBelowGroundSpecialObjectXY(
    ObjType objectType,
    int frameSetIndex,
    int x,
    int y,
    int xSpeed,
    int ySpeed,
    int parm1)
    {
    // parm1 travels in the slot that the moving-object creators use for collisionStopDuration.
    CreateObject(
        false,
        m_pBelowGroundSpecialObjectList,
        objectType,
        frameSetIndex,
        x,
        y,
        xSpeed,
        ySpeed,
        null,
        0,
        0,
        0,
        parm1,
        0,
        0,
        0,
        0,    
        false);
    }

/*--------------------------------------------------------------------------------------------------
    
    CreateMidLevelSpecialObject()
    
    Purpose:

    Create a mid-level special object.

    Chronology:

    Created on 9/11/2012.
    
--------------------------------------------------------------------------------------------------*/

private void CreateMidLevelSpecialObjectCR(
    ObjType objectType,
    int frameSetIndex,
    int col,
    int row,
    int xSpeed,
    int ySpeed)
    {
    CreateMidLevelSpecialObjectXY(
        objectType,
        frameSetIndex,
        col * Dfn.SQUARE_SIZE,
        row * Dfn.SQUARE_SIZE,
        xSpeed,
        ySpeed); 
    }

private void CreateMidLevelSpecialObjectXY(
    ObjType objectType,
    int frameSetIndex,
    int x,
    int y,
    int xSpeed,
    int ySpeed)
    {
    // Mid-level special objects get no id, group, flags or collision settings.
    CreateObject(
        false,
        m_pMidLevelSpecialObjectList,
        objectType,
        frameSetIndex,
        x,
        y,
        xSpeed,
        ySpeed,
        null,
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        0,    
        false);
    }

/*--------------------------------------------------------------------------------------------------
    
    CreateSpareObjects()
    
    Purpose:

    Create spare objects, to be used later, so that the garbage collector can be avoided.
    
    Chronology:

    Created on 11/15/2013.
    
--------------------------------------------------------------------------------------------------*/

private void CreateSpareObjects()
    {
    int n, i;
    
    // Spare projectiles.
    
    int numProjectiles = 0;
    int numExpectedProjectiles = 0;
    
    int numRockets = 0;
    int numExpectedRockets = 0;
    
    // Exploding rockets already on the level count against the expected rockets, so only the
    // shortfall is pre-built.
    for (i = 0; i < m_pAboveGroundSpecialObjectList.Count; i++)
        {
        if (m_pAboveGroundSpecialObjectList.ObjectAt(i).m_eObjectType == ObjType.EXPLODING_ROCKET_OBJECT)
            {
            numRockets++;
            }
        }

    // Each shooter adds to the expected counts according to its info. Projectile type 0 expects 5
    // projectiles when m_nLongShotInterval is under 500 and 2 otherwise; any other type expects 2
    // projectiles and 1 rocket. Example: type 0 shooters at 300 and 800 plus one of type 1 expect
    // 5 + 2 + 2 = 9 projectiles and 1 rocket.
    for (i = 0; i < m_pShooterObjectList.Count; i++)
        {   
        // Throws InvalidCastException if a shooter's m_pCI does not hold a ShooterInfo.
        ShooterInfo si = (ShooterInfo) m_pShooterObjectList.ObjectAt(i).m_pCI;
        
        if (si.m_eProjectileType == 0)
            {
            if (si.m_nLongShotInterval < 500)
                {
                numExpectedProjectiles += 5;
                }
            else
                {
                numExpectedProjectiles += 2;
                }
            }
        else
            {
            numExpectedProjectiles += 2;
            
            numExpectedRockets++;
            }
        }
        
    // Spares cover only the gap: with 9 expected and 4 in m_pProjectileObjectList, 5 are made. If
    // the list already holds more, n is negative and the loop does not run.
    n = numExpectedProjectiles - m_pProjectileObjectList.Count;
        
    for (i = 0; i < n; i++)
        {
        // Every spare projectile is built as a horizontal bullet at the origin with zero speed.
        // The final true is the only argument that differs from level-object creation.
        CreateObject(
            false,
            m_pSpareProjectileObjectList,
            ObjType.HORZ_BULLET_OBJECT,
            0,
            0,
            0,
            0,
            0,
            null,
            0,
            0,
            0,
            0,
            0,
            0,
            0,    
            0,
            true);
        }
        
    // Example: 1 rocket expected and none on the level gives one spare exploding rocket.
    n = numExpectedRockets - numRockets;
        
    for (i = 0; i < n; i++)
        {
        CreateObject(
            false,
            m_pSpareExplodingRocketObjectList,
            ObjType.EXPLODING_ROCKET_OBJECT,
            0,
            0,
            0,
            0,
            0,
            null,
            0,
            0,
            0,
            0,
            0,
            0,
            0,    
            0,
            true);
        }
        
    // Spare indicator objects.
    
    n = m_pStagnantGoalObjectList.Count + m_pMovingGoalObjectList.Count;
    
    // One indicator per goal, capped at 20: 25 goals give 20 spares and 0 goals give none.
    n = Math.Min(n, 20);
        
    for (i = 0; i < n; i++)
        {
        CreateObject(
            false,
            m_pSpareIndicatorObjectList,
            ObjType.GOAL_INDICATOR_OBJECT,
            0,
            0,
            0,
            0,
            0,
            null,
            0,
            0,
            0,
            0,
            0,
            0,
            0,    
            0,
            true);
        }
    }
}
