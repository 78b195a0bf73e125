package sample.app;

import java.util.ArrayList;
import java.util.List;
import sample.shapes.Circle;
import sample.shapes.Shape;
import sample.shapes.Square;

public class Drawing
{
    private final List<Shape> shapes = new ArrayList<>();
    private int count;

    public void add(Shape shape)
    {
        shapes.add(shape);
        count++;
    }

    // Sums the areas larger than min.
    public double totalArea(double min)
    {
        double total = 0;
        for (Shape shape : shapes)
        {
            if (shape.area() > min)
                total += shape.area();
        }
        return total;
    }

    public static void main(String[] args)
    {
        Drawing drawing = new Drawing();
        drawing.add(new Circle(1));
        drawing.add(new Square(2));
        System.out.println(drawing.totalArea(0));
    }
}
