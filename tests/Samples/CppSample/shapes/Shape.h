#pragma once

namespace geo
{
    /// The base of every shape.
    class Shape
    {
    public:
        explicit Shape(int id) : m_Id(id) {}
        virtual ~Shape() {}
        virtual double area() const = 0;
        int id() const { return m_Id; }

    protected:
        int m_Id;
    };

    class Circle : public Shape
    {
    public:
        Circle(int id, double radius);
        double area() const override;

    private:
        double m_Radius;
    };

    struct Square : public Shape
    {
        Square(int id, double side) : Shape(id), m_Side(side) {}
        double area() const override;
#ifdef WITH_PERIMETER
        double perimeter() const { return 4 * m_Side; }
#endif
        double m_Side;
    };

    double square(double x);
}
