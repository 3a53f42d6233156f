/*
 * Holds a single suit id that is passed in at construction.
 */
using UnityEngine;

public class SuitData{

    public int suitId;


    public SuitData(int suitId){
        this.suitId = suitId;
    }

    
}
