#include "Shape.h"

namespace geo
{
    // pi, close enough for a sample
    static const double Pi = 3.14159;

    double square(double x)
    {
        return x * x;
    }

    Circle::Circle(int id, double radius) : Shape(id), m_Radius(radius)
    {
    }

    double Circle::area() const
    {
        return Pi * square(m_Radius);
    }

    double Square::area() const
    {
        return square(m_Side);
    }
}
