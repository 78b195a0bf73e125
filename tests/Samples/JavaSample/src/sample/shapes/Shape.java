package sample.shapes;

/**
 * A figure with a name and an area.
 */
public abstract class Shape
{
    private final String name;

    protected Shape(String name)
    {
        this.name = name;
    }

    public String getName()
    {
        return name;
    }

    public abstract double area();
}
