package sample.shapes;

public class Square extends Shape
{
    private double side;

    public Square(double side)
    {
        super("square");
        this.side = side;
    }

    public double area()
    {
        return side * side;
    }
}
