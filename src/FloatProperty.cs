using UnityEngine;

[System.Serializable]
public class FloatProperty
{
    [System.Serializable]
    public enum PropertyType
    {
        Constant,
        Curve,
        Random2Constant,
        Random2Curve
    }

    public PropertyType propertyType = FloatProperty.PropertyType.Constant;
    //Constant:只有一个关键帧，random:两个关键帧
    public AnimationCurve minCurve = AnimationCurve.Linear(0, 0, 0, 0);
    public AnimationCurve maxCurve = AnimationCurve.Linear(1, 1, 1, 1);


    /**
	Create a new float property
	*/
    public FloatProperty()
    {
        propertyType = FloatProperty.PropertyType.Constant;
        // Flat curves at 1 and 2, so Constant returns 1 and Random2Constant returns a value in [1,
        // 2).
        minCurve = AnimationCurve.Linear(0, 1.0f, 1, 1.0f);
        maxCurve = AnimationCurve.Linear(0, 2.0f, 1, 2.0f);
    }


    /**
	Create a new float propert from two values
	*/
    public FloatProperty(float min, float max, FloatProperty.PropertyType type = FloatProperty.PropertyType.Constant)
    {
        propertyType = type;
        // Both keys hold the same value, so the curve is flat and returns min at any time.
        minCurve = AnimationCurve.Linear(0, min, 1, min);
        maxCurve = AnimationCurve.Linear(0, max, 1, max);
    }

    /**
	Create a new float property from two curves
	*/
    public FloatProperty(AnimationCurve min, AnimationCurve max, FloatProperty.PropertyType type = FloatProperty.PropertyType.Constant)
    {
        propertyType = type;
        minCurve = min;
        maxCurve = max;
    }

    /**
	Get a default float property with a static value of 1.
	*/
    public static FloatProperty defualtProperty
    {
        // Despite the doc comment, maxCurve is 2; the value is 1 only while the type stays
        // Constant.
        get { return new FloatProperty(1.0f, 2.0f, FloatProperty.PropertyType.Constant); }
    }


    /** Get the value of the float property using some funky randomness. 
    If it's constant or random between constants, the over-time curve calculation is disregarded.
    @param curveTime The time x of the curve to evaluate, which is the over-time position of a particle if it's over-time randomised.
    */
    public float GetValue(float curveTime = 0)
    {
        float value = 0f;

        // Constant modes always sample at time 0, so a non-flat curve still yields only its first
        // value.
        if (propertyType == FloatProperty.PropertyType.Constant || propertyType == FloatProperty.PropertyType.Random2Constant)
            curveTime = 0;

        switch (propertyType)
        {
            case PropertyType.Constant:
            case PropertyType.Curve:
                value = minCurve.Evaluate(curveTime);
                break;
            case PropertyType.Random2Constant:
            case PropertyType.Random2Curve:
                // Unity's float Random.Range includes both ends; if max is below min the result
                // still lies between the two.
                value = Random.Range(minCurve.Evaluate(curveTime), maxCurve.Evaluate(curveTime));
                break;
        }

        return value;
    }
}
