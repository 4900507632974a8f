/*
 * After the base Do, finds Ogr and, only if it sits on a waypoint, detaches it and sends it Act.
 */
using UnityEngine;


public class Ogr1 : TaskNpc
    {

    
        public override void Do()
        {
            base.Do();
            GameObject ogr = UnityEngine.GameObject.Find("Ogr");
            WayPoint magicPlate = PathManager.GetInstance().FindGameObjectWayPoint(ogr);
            if (magicPlate == null)
            {
                return;
            }
            magicPlate.DetachGameObject(ogr);
            ogr.SendMessage("Act");
    }

    }
