#pragma once
#include "config.h"
#include "../shapes/Shape.h"

namespace app
{
    class Drawing
    {
    public:
        bool add(geo::Shape* shape);
        double totalArea(double scale) const;

    private:
        geo::Shape* m_Shapes[MAX_SHAPES];
        int m_Count = 0;
    };
}
