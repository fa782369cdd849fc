/*
 * Plain record of a spill's position, facing direction and sprite index, enough to rebuild it.
 */
using UnityEngine;




public class BloodSpill_DetailSave {

    public Vector3 pos;
    public int direction;
    public int spriteIndex;



    public BloodSpill_DetailSave(Vector3 pos, int direction, int spriteIndex)
    {
        this.pos = pos;
        this.direction = direction;
        this.spriteIndex = spriteIndex;
    }
}
